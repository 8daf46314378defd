// RevitHost: does Revit's part for the add-in and no more. Loads the add-in assembly, starts its
// IExternalApplication with the stand-in UIControlledApplication, prints the ribbon, opens a
// document, raises Revit's events and presses ribbon buttons (creates the button's command class
// and calls Execute), then shuts the add-in down.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    public class RevitSession
    {
        private readonly List<IExternalApplication> m_addIns = new List<IExternalApplication>();

        public RevitSession()
        {
            Application = new Application();
            UIApplication = new UIApplication(Application);
            UIControlledApplication = new UIControlledApplication(UIApplication);
        }

        public Application Application { get; private set; }
        public UIApplication UIApplication { get; private set; }
        public UIControlledApplication UIControlledApplication { get; private set; }
        public Assembly AddInAssembly { get; private set; }
        public TextWriter Log { get; set; } = Console.Out;

        /// <summary>
        /// Loads the add-in and calls OnStartup of its application class, named as Revit's .addin
        /// manifest names it (FullClassName).
        /// </summary>
        public Result Start(string addInPath, string fullClassName = "CreateSteelDetail.App")
        {
            // The add-in joins its own folder from a Windows path: it runs in its own folder, as
            // its files sit there.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(addInPath));
            AddInAssembly = Assembly.LoadFrom(addInPath);
            IExternalApplication addIn = (IExternalApplication)AddInAssembly.CreateInstance(fullClassName);
            m_addIns.Add(addIn);
            Result result = addIn.OnStartup(UIControlledApplication);
            Log.WriteLine("OnStartup " + fullClassName + ": " + result);
            RegisterCommandIds();
            return result;
        }

        /// <summary>Revit names each ribbon command as CustomCtrl_%CustomCtrl_%...%tab%panel%[group%]button.</summary>
        private void RegisterCommandIds()
        {
            foreach (string tab in UIControlledApplication.GetRibbonTabNames())
            {
                foreach (RibbonPanel panel in UIControlledApplication.GetRibbonPanels(tab))
                {
                    foreach (RibbonItem item in panel.GetItems())
                    {
                        string prefix = "CustomCtrl_%CustomCtrl_%";
                        if (item is PulldownButton pulldown)
                        {
                            foreach (PushButton button in pulldown.GetItems())
                            {
                                RevitCommandId.Register(prefix + "CustomCtrl_%" + tab + "%" + panel.Name + "%" + pulldown.Name + "%" + button.Name);
                            }
                        }
                        else
                        {
                            RevitCommandId.Register(prefix + tab + "%" + panel.Name + "%" + item.Name);
                        }
                    }
                }
            }
        }

        public void PrintRibbon()
        {
            foreach (string tab in UIControlledApplication.GetRibbonTabNames())
            {
                Log.WriteLine("Tab: " + tab);
                foreach (RibbonPanel panel in UIControlledApplication.GetRibbonPanels(tab))
                {
                    Log.WriteLine("  Panel: " + panel.Name);
                    foreach (RibbonItem item in panel.GetAllItems()) PrintItem(item, "    ");
                }
            }
        }

        private void PrintItem(RibbonItem item, string indent)
        {
            if (item.ItemType == RibbonItemType.Separator)
            {
                Log.WriteLine(indent + "----");
                return;
            }
            string text = (item.ItemText ?? "").Replace("\n", " ");
            string cls = item is PushButton push ? "  -> " + push.ClassName : "";
            Log.WriteLine(indent + "[" + item.ItemType + "] " + item.Name + " \"" + text + "\"" + cls);
            if (item is PulldownButton pulldown)
            {
                foreach (RibbonItem child in pulldown.GetAllItems()) PrintItem(child, indent + "  ");
            }
        }

        /// <summary>Opens a new project document with a 3D view, makes it active and activates the view.</summary>
        public Document OpenDocument(string title)
        {
            Document document = new Document(title);
            using (Transaction tr = new Transaction(document, "host"))
            {
                tr.Start();
                document.ActiveView = document.AddView("{3D}");
                tr.Commit();
            }
            // The view is activated before the document is reported opened, so that an add-in that
            // keeps the UIApplication from ViewActivated (App does, to post its command under -auto)
            // holds it when DocumentOpened comes.
            UIApplication.ActiveUIDocument = new UIDocument(document);
            UIControlledApplication.RaiseViewActivated(null, document.ActiveView);
            UIApplication.OpenAndActivateDocument(document);
            return document;
        }

        private int m_nPostedRun = 0;

        /// <summary>
        /// Runs the commands the add-in posted (UIApplication.PostCommand) since the last call, as
        /// Revit does once the current command or event has returned: each presses the ribbon button
        /// its command id names (the id's last part).
        /// </summary>
        public void RunPostedCommands()
        {
            while (m_nPostedRun < UIApplication.PostedCommands.Count)
            {
                RevitCommandId id = UIApplication.PostedCommands[m_nPostedRun++];
                string buttonName = id.Name.Substring(id.Name.LastIndexOf('%') + 1);
                string message;
                Result result = Press(buttonName, out message);
                Log.WriteLine("Posted " + buttonName + ": " + result + (string.IsNullOrEmpty(message) ? "" : " (" + message + ")"));
            }
        }

        /// <summary>Finds a push button by its internal name anywhere on the ribbon.</summary>
        public PushButton FindButton(string name)
        {
            foreach (string tab in UIControlledApplication.GetRibbonTabNames())
            {
                foreach (RibbonPanel panel in UIControlledApplication.GetRibbonPanels(tab))
                {
                    foreach (RibbonItem item in panel.GetItems())
                    {
                        if (item is PushButton push && push.Name == name) return push;
                        if (item is PulldownButton pulldown)
                        {
                            PushButton found = pulldown.GetItems().FirstOrDefault(b => b.Name == name);
                            if (found != null) return found;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>Presses a button as Revit does: checks availability, creates the command and calls Execute.</summary>
        public Result Press(string buttonName, out string message)
        {
            message = string.Empty;
            PushButton button = FindButton(buttonName);
            if (button == null)
            {
                message = "no button named " + buttonName;
                return Result.Failed;
            }
            if (!string.IsNullOrEmpty(button.AvailabilityClassName))
            {
                IExternalCommandAvailability availability = (IExternalCommandAvailability)AddInAssembly.CreateInstance(button.AvailabilityClassName);
                if (!availability.IsCommandAvailable(UIApplication, new CategorySet()))
                {
                    message = "the command is not available now";
                    return Result.Cancelled;
                }
            }
            Type type = AddInAssembly.GetType(button.ClassName);
            if (type == null)
            {
                message = "the add-in holds no class " + button.ClassName;
                return Result.Failed;
            }
            IExternalCommand command = (IExternalCommand)Activator.CreateInstance(type);
            return command.Execute(new ExternalCommandData(UIApplication), ref message, new ElementSet());
        }

        public void Shutdown()
        {
            foreach (IExternalApplication addIn in m_addIns)
            {
                Log.WriteLine("OnShutdown " + addIn.GetType().FullName + ": " + addIn.OnShutdown(UIControlledApplication));
            }
        }
    }
}
