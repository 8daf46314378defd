using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitHost;
using Xunit;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// One stand-in Revit session for the whole run, started as RevitHost starts it: Revit loads
    /// an add-in once a session.
    /// </summary>
    public static class TestHost
    {
        private static readonly Lazy<RevitSession> s_session = new Lazy<RevitSession>(Start);

        public static RevitSession Session { get { return s_session.Value; } }

        public static string AddInFolder { get { return Path.GetDirectoryName(typeof(App).Assembly.Location); } }

        /// <summary>
        /// The detailing program's home folder: the stand-in scripts beside the sources (found from
        /// this file's own path, so that it holds wherever the build puts its output).
        /// </summary>
        public static string SfxHome { get { return Path.GetFullPath(Path.Combine(SourceFolder(), "..", "..", "stubs", "Sfx")); } }

        /// <summary>
        /// The add-in's command of that class (most are internal: made by name, as RevitHost makes them)
        /// behind the licence gate: its document and paths set as Revit's start sets them.
        /// </summary>
        public static SteelCommandBase Behind(string className, Document doc)
        {
            DialogDriver.Start();
            SteelCommandBase command = (SteelCommandBase)Activator.CreateInstance(typeof(App).Assembly.GetType("CreateSteelDetail." + className), true);
            command.DbDoc = doc;
            command.DbApp = Session.Application;
            command.UiApp = Session.UIApplication;
            command.UiDoc = Session.UIApplication.ActiveUIDocument;
            command.AssemblyPath = AddInFolder;
            return command;
        }

        /// <summary>The command's own part, as its Execute calls it once the licence is checked.</summary>
        public static Result Run(SteelCommandBase command)
        {
            string msg = string.Empty;
            return command.ExecuteMain(new ExternalCommandData(Session.UIApplication), ref msg, new ElementSet());
        }

        /// <summary>The add-in's command of that class as Revit starts it from its button: Execute on the active document.</summary>
        public static Result Start(string className)
        {
            IExternalCommand command = (IExternalCommand)Activator.CreateInstance(typeof(App).Assembly.GetType("CreateSteelDetail." + className), true);
            string msg = string.Empty;
            return command.Execute(new ExternalCommandData(Session.UIApplication), ref msg, new ElementSet());
        }

        /// <summary>The control of that name in a dialog.</summary>
        public static T Control<T>(Form form, string name) where T : System.Windows.Forms.Control
        {
            return DialogDriver.Controls(form).OfType<T>().First(c => c.Name == name);
        }

        /// <summary>
        /// A dialog handler: message boxes are noted in messages and answered with the first of answers
        /// they offer (OK when none is given); a dialog of type TForm is filled and its button pressed
        /// (none when button is null).
        /// </summary>
        public static Action<Form> Answer<TForm>(List<string> messages, Action<TForm> fill, string button, params DialogResult[] answers) where TForm : Form
        {
            return form =>
            {
                if (DialogDriver.IsMessageBox(form))
                {
                    messages.Add(DialogDriver.MessageBoxText(form));
                    DialogDriver.Press(form, answers.Length > 0 ? answers : new[] { DialogResult.OK });
                    return;
                }
                if (form is TForm)
                {
                    fill((TForm)form);
                    if (button != null)
                    {
                        Control<Button>(form, button).PerformClick();
                    }
                }
            };
        }

        /// <summary>A type of a family loaded from an empty family file written in dir, of the category given, active.</summary>
        public static FamilySymbol Symbol(Document doc, string dir, string family, string type, BuiltInCategory category)
        {
            string file = Path.Combine(dir, family + ".rfa");
            File.WriteAllBytes(file, new byte[0]);
            FamilySymbol symbol;
            Assert.True(doc.LoadFamilySymbol(file, type, out symbol));
            symbol.Family.FamilyCategory = Category.GetCategory(doc, category);
            symbol.Activate();
            return symbol;
        }

        /// <summary>The solid of the polygon (its corners in order) extruded along direction by length.</summary>
        public static Solid Prism(XYZ[] corners, XYZ direction, double length)
        {
            CurveLoop loop = CurveLoop.Create(Enumerable.Range(0, corners.Length).Select(i => (Curve)Line.CreateBound(corners[i], corners[(i + 1) % corners.Length])).ToList());
            return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, direction, length, new SolidOptions(ElementId.InvalidElementId, ElementId.InvalidElementId));
        }

        /// <summary>
        /// Shared parameters from a new shared-parameter file in dir, bound to structural columns and
        /// framing, by instance or by type (inside a transaction).
        /// </summary>
        public static void BindShared(Document doc, string dir, params (string Name, ForgeTypeId Spec, bool Instance)[] parameters)
        {
            string sharedFile = Path.Combine(dir, "shared.txt");
            File.WriteAllText(sharedFile, string.Empty);
            Session.Application.SharedParametersFilename = sharedFile;
            CategorySet cats = new CategorySet();
            cats.Insert(Category.GetCategory(doc, BuiltInCategory.OST_StructuralColumns));
            cats.Insert(Category.GetCategory(doc, BuiltInCategory.OST_StructuralFraming));
            DefinitionGroup group = Session.Application.OpenSharedParameterFile().Groups.Create("S");
            foreach (var p in parameters)
            {
                Definition definition = group.Definitions.Create(new ExternalDefinitionCreationOptions(p.Name, p.Spec));
                doc.ParameterBindings.Insert(definition, p.Instance ? (ElementBinding)new InstanceBinding(cats) : new TypeBinding(cats));
            }
        }

        private static RevitSession Start()
        {
            Environment.SetEnvironmentVariable("SFX_INSTALL_DIR", SfxHome);
            DialogDriver.Start();
            RevitSession session = new RevitSession { Log = TextWriter.Null };
            session.Start(typeof(App).Assembly.Location);
            return session;
        }

        private static string SourceFolder([CallerFilePath] string sourceFile = "")
        {
            return Path.GetDirectoryName(sourceFile);
        }
    }
}
