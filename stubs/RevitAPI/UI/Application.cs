// Plain stand-in for Autodesk Revit's API (RevitAPIUI): the applications, commands and events the
// add-in uses. Members marked "host" are the stand-in's own: RevitHost and the tests call them to
// do what Revit does (raise events, open documents).
using System;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; JournalData = new Dictionary<string, string>(); }
        public UIApplication Application { get; private set; }
        public View View { get { return Application.ActiveUIDocument == null ? null : Application.ActiveUIDocument.ActiveView; } }
        public IDictionary<string, string> JournalData { get; set; }
    }

    public class UIControlledApplication
    {
        private readonly Dictionary<string, List<RibbonPanel>> m_tabs = new Dictionary<string, List<RibbonPanel>>();
        private readonly List<RibbonPanel> m_addInsPanels = new List<RibbonPanel>();

        /// <summary>host: the stand-in's Revit session.</summary>
        public UIControlledApplication(UIApplication uiApplication)
        {
            UIApplication = uiApplication;
            ControlledApplication = uiApplication.Application.ControlledApplication;
        }

        /// <summary>host: the UIApplication that event handlers receive as sender.</summary>
        public UIApplication UIApplication { get; private set; }
        public ControlledApplication ControlledApplication { get; private set; }
        public ActiveAddInId ActiveAddInId { get { return new ActiveAddInId(); } }

        public event EventHandler<ViewActivatedEventArgs> ViewActivated;
        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing;

        public void CreateRibbonTab(string tabName)
        {
            if (string.IsNullOrEmpty(tabName)) throw new ArgumentException("Tab name is empty.", "tabName");
            if (m_tabs.ContainsKey(tabName)) throw new ArgumentException("A tab with this name already exists.", "tabName");
            m_tabs.Add(tabName, new List<RibbonPanel>());
            Autodesk.Windows.ComponentManager.Ribbon.Tabs.Add(new Autodesk.Windows.RibbonTab { Id = tabName, Name = tabName, Title = tabName });
        }

        public RibbonPanel CreateRibbonPanel(string panelName)
        {
            RibbonPanel panel = new RibbonPanel("Add-Ins", panelName);
            m_addInsPanels.Add(panel);
            return panel;
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            List<RibbonPanel> panels;
            if (!m_tabs.TryGetValue(tabName, out panels)) throw new ArgumentException("No tab with this name.", "tabName");
            if (panels.Exists(p => p.Name == panelName)) throw new ArgumentException("A panel with this name already exists.", "panelName");
            RibbonPanel panel = new RibbonPanel(tabName, panelName);
            panels.Add(panel);
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels(string tabName)
        {
            List<RibbonPanel> panels;
            if (!m_tabs.TryGetValue(tabName, out panels)) throw new ArgumentException("No tab with this name.", "tabName");
            return new List<RibbonPanel>(panels);
        }

        public List<RibbonPanel> GetRibbonPanels() { return new List<RibbonPanel>(m_addInsPanels); }

        /// <summary>host: the tabs created, in order.</summary>
        public IEnumerable<string> GetRibbonTabNames() { return m_tabs.Keys; }

        /// <summary>host: Revit activates a view.</summary>
        public void RaiseViewActivated(View previous, View current)
        {
            ViewActivated?.Invoke(UIApplication, new ViewActivatedEventArgs(previous, current));
        }

        /// <summary>host: Revit is about to show a dialog; returns the result an add-in set, or 0.</summary>
        public int RaiseDialogBoxShowing(DialogBoxShowingEventArgs args)
        {
            DialogBoxShowing?.Invoke(UIApplication, args);
            return args.OverriddenResult;
        }
    }

    public class ActiveAddInId
    {
        public Guid GetGUID() { return Guid.Empty; }
    }

    public class UIApplication
    {
        private readonly List<RevitCommandId> m_posted = new List<RevitCommandId>();

        /// <summary>host</summary>
        public UIApplication(Application application) { Application = application; }

        public Application Application { get; private set; }
        public UIDocument ActiveUIDocument { get; set; }
        public IntPtr MainWindowHandle { get { return IntPtr.Zero; } }

        public void PostCommand(RevitCommandId commandId)
        {
            if (commandId == null) throw new ArgumentNullException("commandId");
            m_posted.Add(commandId);
        }

        /// <summary>host: the commands posted, in order.</summary>
        public IList<RevitCommandId> PostedCommands { get { return m_posted.AsReadOnly(); } }

        /// <summary>host: Revit opens a document and makes it active.</summary>
        public UIDocument OpenAndActivateDocument(Document document)
        {
            ActiveUIDocument = new UIDocument(document);
            Application.AddDocument(document);
            Application.ControlledApplication.RaiseDocumentOpened(document);
            return ActiveUIDocument;
        }
    }

    public class RevitCommandId
    {
        private static readonly Dictionary<string, RevitCommandId> s_ids = new Dictionary<string, RevitCommandId>();
        private RevitCommandId(string name, int id) { Name = name; Id = id; }
        public string Name { get; private set; }
        public int Id { get; private set; }

        /// <summary>host: Revit registers the ribbon's commands by name.</summary>
        public static void Register(string name)
        {
            if (!s_ids.ContainsKey(name)) s_ids.Add(name, new RevitCommandId(name, s_ids.Count + 1));
        }

        /// <summary>The id of a registered command, or null for an unknown name, as Revit does.</summary>
        public static RevitCommandId LookupCommandId(string name)
        {
            RevitCommandId id;
            return s_ids.TryGetValue(name, out id) ? id : null;
        }
    }

    public class UIDocument
    {
        public UIDocument(Document document) { Document = document; }
        public Document Document { get; private set; }
        public View ActiveView { get { return Document.ActiveView; } set { Document.ActiveView = value; } }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class RevitAPIEventArgs : EventArgs
    {
        public bool Cancellable { get { return false; } }
    }

    public class ViewActivatedEventArgs : RevitAPIEventArgs
    {
        public ViewActivatedEventArgs(View previous, View current) { PreviousActiveView = previous; CurrentActiveView = current; }
        public View PreviousActiveView { get; private set; }
        public View CurrentActiveView { get; private set; }
        public Document Document { get { return CurrentActiveView == null ? null : CurrentActiveView.Document; } }
    }

    public class DialogBoxShowingEventArgs : RevitAPIEventArgs
    {
        public DialogBoxShowingEventArgs(string dialogId) { DialogId = dialogId; }
        public string DialogId { get; private set; }
        internal int OverriddenResult { get; private set; }
        public bool OverrideResult(int resultCode) { OverriddenResult = resultCode; return true; }
    }

    public class TaskDialogShowingEventArgs : DialogBoxShowingEventArgs
    {
        public TaskDialogShowingEventArgs(string dialogId, string message) : base(dialogId) { Message = message; }
        public string Message { get; private set; }
    }

    public class MessageBoxShowingEventArgs : DialogBoxShowingEventArgs
    {
        public MessageBoxShowingEventArgs(string message) : base("") { Message = message; }
        public string Message { get; private set; }
    }
}
