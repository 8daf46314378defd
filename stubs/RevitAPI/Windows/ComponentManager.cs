// Plain stand-in for Autodesk's AdWindows ribbon control (Autodesk.Windows), which Revit hosts:
// the tabs of Revit's ribbon, which the UI application fills as add-ins create tabs.
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public class RibbonTab
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
    }

    public class RibbonControl
    {
        private readonly ObservableCollection<RibbonTab> m_tabs = new ObservableCollection<RibbonTab>();
        public ObservableCollection<RibbonTab> Tabs { get { return m_tabs; } }
    }

    public static class ComponentManager
    {
        private static readonly RibbonControl s_ribbon = new RibbonControl();
        public static RibbonControl Ribbon { get { return s_ribbon; } }
    }
}
