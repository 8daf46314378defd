using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitHost;
using Xunit;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// What every command rests on (SteelCommandBase): the licence gate, the master step and the
    /// licence-code tool of the detailing program.
    /// </summary>
    public class CommandBaseTests
    {
        /// <summary>A gated command that only notes that it ran.</summary>
        private class GatedProbe : SteelCommandBase
        {
            public bool Ran { get; private set; }

            public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
            {
                Ran = true;
                return Result.Succeeded;
            }
        }

        private static GatedProbe Probe(out Document doc)
        {
            RevitSession session = TestHost.Session;
            DialogDriver.Start();
            doc = session.OpenDocument("CommandBase");
            GatedProbe probe = new GatedProbe();
            probe.DbDoc = doc;
            probe.UiDoc = session.UIApplication.ActiveUIDocument;
            probe.AssemblyPath = TestHost.AddInFolder;
            return probe;
        }

        [Fact]
        public void LicenceGate_RefusesWithoutKey_AndTheCommandDoesNotRun()
        {
            Document doc;
            GatedProbe probe = Probe(out doc);
            string shown = null;
            DialogDriver.Handler = form => { shown = DialogDriver.MessageBoxText(form); DialogDriver.Press(form, DialogResult.OK); };

            string msg = string.Empty;
            Result result = probe.Execute(new ExternalCommandData(TestHost.Session.UIApplication), ref msg, new ElementSet());

            Assert.Equal(Result.Failed, result);
            Assert.False(probe.Ran);
            Assert.Contains("HASPキーが見つかりません", shown);
            Assert.Contains("ライセンス", msg);
        }

        [Fact]
        public void SkeltonMasterExec_StoresTheMasterChosenInTheDetailingProgram()
        {
            Document doc;
            GatedProbe probe = Probe(out doc);
            string master;
            Environment.SetEnvironmentVariable("SFX_MASTER", "S造標準");
            try
            {
                Assert.Equal(Result.Succeeded, probe.SkeltonMasterExec(true, out master));
                Assert.Equal("S造標準", master);

                // a master the detailing program does not know ends as cancelled, the stored one stays
                Environment.SetEnvironmentVariable("SFX_MASTER", "存在しないマスター");
                Assert.Equal(Result.Cancelled, probe.SkeltonMasterExec(true, out master));
            }
            finally
            {
                Environment.SetEnvironmentVariable("SFX_MASTER", null);
            }
            SteelCreateDataStorage.CommonData01 data = new SteelCreateDataStorage.CommonData01();
            Assert.True(SteelCreateDataStorage.Instance.GetCommonData01(ref data, doc));
            Assert.True(data.isSkeletonCreate);
            Assert.Equal("S造標準", data.sSkeletonNameAry[0]);
        }

        [Fact]
        public void WinMessageExec_TheLicenceCodeToolAlwaysRefuses()
        {
            Document doc;
            GatedProbe probe = Probe(out doc);
            string msg = string.Empty;
            Assert.Equal(2, probe.WinMessageExec("-tcode 使用期限を延長します。", ref msg));
            Assert.Contains("延長されませんでした", msg);
        }
    }
}
