/*
 * Runs the brace adjustment command: after checking that the project has been saved, it hands the
 * command data to a SteelCmdBraceAdjust worker and reports a cancelled or failed run through a
 * message box.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace CreateSteelDetail
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    internal class BraceAdjustSet : SteelCommandBase
    {
        public override Autodesk.Revit.UI.Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            //#D20211230
            if (false == SteelCommonFuncs.IsProjectSave(DbDoc, true))
                return Result.Failed;

            // ExecuteInitial must run before Process_DoWork so that the worker has the command
            // data, message and element set before it starts its work.
            SteelCmdBraceAdjust oCmd = new SteelCmdBraceAdjust();
            Result flg;

            oCmd.ExecuteInitial(cmdData, ref msg, elems);
            flg = oCmd.Process_DoWork(SteelSystemCommon.ExecuteMode.None);
            // Cancelled and every other non-success result both end as Cancelled for the caller;
            // only the message shown differs, and EndMessageDialog runs only on success.
            if (flg != Result.Succeeded)
            {
                if (flg == Result.Cancelled)
                    RvCommon.RvMessageBox.Info(Properties.Resources.DETAIL_BRACEADJUST_CANCEL);
                else
                    RvCommon.RvMessageBox.Info(Properties.Resources.DETAIL_BRACEADJUST_ERR1);

                return Result.Cancelled;
            }
            EndMessageDialog();

            return Result.Succeeded;
        }
    }
}
