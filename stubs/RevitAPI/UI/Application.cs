// Plain stand-in for Autodesk Revit's API (RevitAPIUI): the applications, commands and events the
// add-in uses. Members marked "host" are the stand-in's own: RevitHost and the tests call them to
// do what Revit does (raise events, open documents).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Host methods stand in for Revit's actions: OpenAndActivateDocument sets the active
    /// UIDocument, adds the document and raises DocumentOpened; RaiseViewActivated raises
    /// ViewActivated with the UIApplication as sender; and picks queued on Selection answer
    /// PickObject and PickObjects in order.
    /// </summary>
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
        public IDictionary<string, string> JournalData { get; set; }
    }

    public class UIControlledApplication
    {
        private readonly Dictionary<string, List<RibbonPanel>> m_tabs = new Dictionary<string, List<RibbonPanel>>();

        /// <summary>host: the stand-in's Revit session.</summary>
        public UIControlledApplication(UIApplication uiApplication)
        {
            UIApplication = uiApplication;
            ControlledApplication = uiApplication.Application.ControlledApplication;
        }

        /// <summary>host: the UIApplication that event handlers receive as sender.</summary>
        public UIApplication UIApplication { get; private set; }
        public ControlledApplication ControlledApplication { get; private set; }

        public event EventHandler<ViewActivatedEventArgs> ViewActivated;
        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing;

        public void CreateRibbonTab(string tabName)
        {
            if (string.IsNullOrEmpty(tabName)) throw new ArgumentException("Tab name is empty.", "tabName");
            if (m_tabs.ContainsKey(tabName)) throw new ArgumentException("A tab with this name already exists.", "tabName");
            m_tabs.Add(tabName, new List<RibbonPanel>());
            Autodesk.Windows.ComponentManager.Ribbon.Tabs.Add(new Autodesk.Windows.RibbonTab { Id = tabName, Name = tabName, Title = tabName });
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

        /// <summary>host: the tabs created, in order.</summary>
        public IEnumerable<string> GetRibbonTabNames() { return m_tabs.Keys; }

        /// <summary>host: Revit activates a view.</summary>
        public void RaiseViewActivated(View previous, View current)
        {
            ViewActivated?.Invoke(UIApplication, new ViewActivatedEventArgs(previous, current));
        }
    }

    public class UIApplication
    {
        private readonly List<RevitCommandId> m_posted = new List<RevitCommandId>();

        /// <summary>host</summary>
        public UIApplication(Application application) { Application = application; }

        public Application Application { get; private set; }
        public UIDocument ActiveUIDocument { get; set; }

        public void PostCommand(RevitCommandId commandId)
        {
            if (commandId == null) throw new ArgumentNullException("commandId");
            // The command is only recorded for the host to read. It never runs, unlike in Revit,
            // which runs a posted command once the API call returns.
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
            // Only names passed to Register are known here. Revit already knows its own commands,
            // so a built-in name that Revit would resolve gives null in this stub unless it was
            // registered first.
            RevitCommandId id;
            return s_ids.TryGetValue(name, out id) ? id : null;
        }
    }

    public class UIDocument
    {
        private readonly List<UIView> m_openViews = new List<UIView>();

        public UIDocument(Document document)
        {
            Document = document;
            Selection = new Autodesk.Revit.UI.Selection.Selection(document);
            if (document.ActiveView != null) OpenView(document.ActiveView);
        }

        public Document Document { get; private set; }
        public Autodesk.Revit.UI.Selection.Selection Selection { get; private set; }

        /// <summary>The active view; making a view active opens a window for it.</summary>
        public View ActiveView
        {
            get { return Document.ActiveView; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                if (value.Document != Document || !value.IsValidObject) throw new ArgumentException("The view is not a view of this document.", "value");
                if (value.IsTemplate) throw new ArgumentException("A view template cannot be made active.", "value");
                Document.ActiveView = value;
                OpenView(value);
            }
        }

        private void OpenView(View view)
        {
            if (!m_openViews.Exists(v => v.ViewId == view.Id)) m_openViews.Add(new UIView(this, view.Id));
        }

        /// <summary>The windows open on views of the document (views deleted since are dropped).</summary>
        public IList<UIView> GetOpenUIViews()
        {
            m_openViews.RemoveAll(v => !(Document.GetElement(v.ViewId) is View));
            return new List<UIView>(m_openViews);
        }

        /// <summary>Redraws the active view's window.</summary>
        public void RefreshActiveView() { RefreshCount++; }

        /// <summary>host: how many times the active view has been redrawn.</summary>
        public int RefreshCount { get; private set; }
    }

    /// <summary>A window open on a view.</summary>
    public class UIView
    {
        private readonly UIDocument m_uiDocument;
        private IList<XYZ> m_corners;

        internal UIView(UIDocument uiDocument, ElementId viewId) { m_uiDocument = uiDocument; ViewId = viewId; }

        public ElementId ViewId { get; private set; }

        /// <summary>Zooms to the box around the model elements shown in the view.</summary>
        public void ZoomToFit()
        {
            Document document = m_uiDocument.Document;
            View view = document.GetElement(ViewId) as View;
            List<XYZ> points = new List<XYZ>();
            foreach (Element element in new FilteredElementCollector(document))
            {
                if (element is View || element is ElementType) continue;
                if (element.OwnerViewId != ElementId.InvalidElementId && element.OwnerViewId != ViewId) continue;
                BoundingBoxXYZ box = element.get_BoundingBox(view);
                if (box == null) continue;
                points.Add(box.Min);
                points.Add(box.Max);
            }
            // Unlike Revit, no window is zoomed: the box around the elements is only kept in
            // m_corners.
            if (points.Count == 0) return;
            m_corners = new List<XYZ>
            {
                new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
                new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z)),
            };
        }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class RevitAPIEventArgs : EventArgs
    {
    }

    public class ViewActivatedEventArgs : RevitAPIEventArgs
    {
        public ViewActivatedEventArgs(View previous, View current) { PreviousActiveView = previous; CurrentActiveView = current; }
        public View PreviousActiveView { get; private set; }
        public View CurrentActiveView { get; private set; }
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

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing = 0, Element = 1, PointOnElement = 2, Edge = 3, Face = 4, LinkedElement = 5, Subelement = 6 }

    /// <summary>The selection of a document's window. A pick is what the person using Revit picks: the
    /// host queues picks (RevitHost's command line, a test); with none left a pick throws
    /// OperationCanceledException, as pressing Esc does.</summary>
    public class Selection
    {
        private readonly Document m_document;
        private readonly Queue<Func<IList<Reference>>> m_picks = new Queue<Func<IList<Reference>>>();
        private readonly List<ElementId> m_selected = new List<ElementId>();

        internal Selection(Document document) { m_document = document; }

        /// <summary>host: the person picks the elements (one pick for PickObject, one batch for PickObjects);
        /// they are looked up when the pick is made, so they may be elements made in the meantime.</summary>
        public void QueuePick(params ElementId[] elementIds)
        {
            m_picks.Enqueue(() => elementIds.Select(id => Pick(id, null)).ToList());
        }

        /// <summary>host: the person picks the element at the point (model coordinates, feet).</summary>
        public void QueuePick(ElementId elementId, XYZ point)
        {
            m_picks.Enqueue(() => new List<Reference> { Pick(elementId, point) });
        }

        private Reference Pick(ElementId elementId, XYZ point)
        {
            return new Reference(m_document.GetElement(elementId) ?? throw new ArgumentException("No element " + elementId + " in the document.", "elementId")) { GlobalPoint = point };
        }

        private IList<Reference> NextPick()
        {
            if (m_picks.Count == 0) throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
            return m_picks.Dequeue()();
        }

        public Reference PickObject(ObjectType objectType) { return PickObject(objectType, string.Empty); }

        public Reference PickObject(ObjectType objectType, string statusPrompt)
        {
            // The object type and the prompt are ignored, and each pick is a whole-element
            // reference. Revit instead asks for, and returns, a face, edge or point reference as
            // objectType names.
            IList<Reference> pick = NextPick();
            if (pick.Count == 0) throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
            return pick[0];
        }

        public IList<Reference> PickObjects(ObjectType objectType, string statusPrompt)
        {
            return new List<Reference>(NextPick());
        }

        public ICollection<ElementId> GetElementIds()
        {
            m_selected.RemoveAll(id => m_document.GetElement(id) == null);
            return new List<ElementId>(m_selected);
        }

        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            m_selected.Clear();
            m_selected.AddRange(elementIds.Where(id => m_document.GetElement(id) != null));
        }
    }
}
