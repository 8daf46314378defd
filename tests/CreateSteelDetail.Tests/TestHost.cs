using System;
using System.IO;
using System.Runtime.CompilerServices;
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
