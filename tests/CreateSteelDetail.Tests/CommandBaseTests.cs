/*
 * Checks that a command built on SteelCommandBase stops at the licence gate. A probe subclass
 * records whether its ExecuteMain ran. It is given an opened document, the active UI document and
 * the add-in folder, then run through Execute while the dialog driver answers the message box.
 */
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitHost;
using Xunit;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// What every command rests on (SteelCommandBase): the licence gate.
    /// </summary>
    public class CommandBaseTests
    {
        /// <summary>A gated command that only notes that it ran.</summary>
        private class GatedProbe : SteelCommandBase
        {
            /// <summary>
            /// Set only by ExecuteMain, so it stays false when Execute refuses before reaching it.
            /// </summary>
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
            // Keeps the message box text and presses OK, so the modal box does not block the run.
            DialogDriver.Handler = form => { shown = DialogDriver.MessageBoxText(form); DialogDriver.Press(form, DialogResult.OK); };

            string msg = string.Empty;
            Result result = probe.Execute(new ExternalCommandData(TestHost.Session.UIApplication), ref msg, new ElementSet());

            // The refusal is seen three ways: a Failed result, a body that never ran, and both the
            // box text and the returned msg naming the missing key and the licence.
            Assert.Equal(Result.Failed, result);
            Assert.False(probe.Ran);
            Assert.Contains("HASPキーが見つかりません", shown);
            Assert.Contains("ライセンス", msg);
        }
    }
}
