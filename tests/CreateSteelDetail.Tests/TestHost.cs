using System;
using System.IO;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitHost;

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
