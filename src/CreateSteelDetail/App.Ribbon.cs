namespace CreateSteelDetail
{
    public partial class App
    {
        private void RibbonMenuNew(Autodesk.Revit.UI.RibbonPanel panel, Autodesk.Revit.UI.UIControlledApplication application)
        {
        }

        private void AddCmdTestMenu(Autodesk.Revit.UI.RibbonPanel panel)
        {
        }
    }
}
