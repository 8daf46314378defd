/*
 * Checks the add-in's start-up in two ways. The ribbon tab, panel and button labels are read from
 * the in-process host session. The update notice is checked by running the RevitHost executable
 * under Mono twice against one copy of the add-in folder. The second start reads the setting that
 * the first start's answer wrote, so the two starts must run in that order on the same folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using RvCommon;
using Xunit;

namespace CreateSteelDetail.Tests
{
    public class StartupTests
    {
        [Fact]
        public void OnStartup_BuildsTabPanelAndRelabelledButtons()
        {
            UIControlledApplication uica = TestHost.Session.UIControlledApplication;

            Assert.Contains(RvCommonFuncs.AppTabName, uica.GetRibbonTabNames());
            RibbonPanel panel = Assert.Single(uica.GetRibbonPanels(RvCommonFuncs.AppTabName));
            Assert.StartsWith(RvCommonFuncs.RibbonMenuUnderTitle, panel.Name);
            Assert.NotEmpty(panel.GetItems());
            Assert.NotNull(TestHost.Session.FindButton("SteelDetail"));

            // Each settings button reads as its base label, a line break and the current choice in
            // brackets; the bracketed texts are the choices of the settings the test host loaded.
            Assert.Equal(RvCommonFuncs.RbnBtnSkeMasterText + "\n[デフォルト]", App.CmdButtonSelSkeletonMaster.ItemText);
            Assert.Equal(RvCommonFuncs.RbnBtnRcsText + "\n[なし]", App.CmdButtonRCSJointStruct.ItemText);
            Assert.Equal(RvCommonFuncs.RbnBtnEditMapping + "\n[旧ファミリ仕様]", App.CmdButtonEditMapFile.ItemText);
            Assert.NotNull(App.thisApp);
        }

        /// <summary>
        /// The update notice, started as the README starts RevitHost, in a copy of the add-in folder
        /// where the add-in's updater is offered a newer version. Each start has a home of its own,
        /// where Mono keeps the registry's once-a-day stamps.
        /// </summary>
        [Fact]
        public void OnStartup_ShowsTheUpdateNoticeUntilItIsTurnedOff()
        {
            string dir = Path.Combine(Path.GetTempPath(), "update-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                foreach (string file in Directory.GetFiles(TestHost.AddInFolder)) File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
                // The updater is offered this version, which the update notice test treats as
                // newer than the installed add-in.
                File.WriteAllText(Path.Combine(dir, "SfxUpdate.offered"), "99.0.0");

                // The host answers the notice with OK after ticking the "don't show next time"
                // box, and that choice must reach the copied folder's settings file as
                // UPDATE_POPUP 0.
                Assert.Contains("Dialog UpdateMessageBox", StartHost(dir, "--answer ok --check 次回から表示しない"));
                Assert.Contains("<UPDATE_POPUP>0</UPDATE_POPUP>", File.ReadAllText(Path.Combine(dir, SteelSystemCommon.XmlFileName)));
                // Without answer arguments the second start must show no notice; its fresh home
                // holds no stamp from the first start, so only the saved setting can hold the
                // notice back.
                Assert.DoesNotContain("Dialog UpdateMessageBox", StartHost(dir, ""));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        private static string StartHost(string dir, string args)
        {
            string home = Path.Combine(dir, "home-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            var info = new ProcessStartInfo("mono", "RevitHost.exe --sfx-home \"" + TestHost.SfxHome + "\" " + args)
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // A new HOME for each start keeps Mono's registry, and with it the once-a-day stamp,
            // from carrying over from one start to the next.
            info.EnvironmentVariables["HOME"] = home;
            // MONO_IOMAP=all lets Mono resolve file paths without regard to letter case or
            // separator style.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(info))
            {
                // The output is read to its end before WaitForExit, since a child process blocked
                // on a full redirected pipe would never exit.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
