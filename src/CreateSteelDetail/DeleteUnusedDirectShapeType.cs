/*
 * Asks for confirmation, then calls the inherited DeleteUnusedDirectShapeType helper with the menu
 * command name and reports its count. A positive number means types were deleted, zero means none
 * were found, and a negative number is reported as an exception.
 */
using Autodesk.Revit.Creation;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Attributes;

using _Основа = System.Windows.Documents;
using System.Windows;
using RvCommon;
using Autodesk.Revit;


 
namespace CreateSteelDetail
{
    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    internal class DeleteUnusedDirectShapeType : SteelCommandBase
    {
        public override Autodesk.Revit.UI.Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            #region 未使用 DirectShapeType 削除
            //削除しますか？
            if (RvMessageBox.YesNo("未使用の DirectShapeType を削除しますか？", true) != RvMessageBoxResults.Yes)
            {
                return Result.Cancelled;
            }

            string sMsg;
            // The helper's single return value carries both the deleted count and the error state,
            // so no separate flag is needed.
            int nCount = DeleteUnusedDirectShapeType(RvCommonFuncs.MenuCmdDeleteUnusedDirectShapeType);

            if (0 < nCount)
            {
                sMsg = string.Format("未使用DirectShapeType({0})個を削除しました。", nCount);
                RvMessageBox.Info(sMsg);
                return Result.Succeeded;
            }
            else
            {
                sMsg = string.Format("未使用のDirectShapeTypeはありませんでした。");

                // A negative count replaces the none-found message, and both zero and negative
                // counts end as Cancelled.
                if (nCount<0)
                {
                    sMsg = string.Format("処理中に例外が発生しました！！");
                }
                RvMessageBox.Info(sMsg);
                return Result.Cancelled;
            }
            #endregion
        }
    }
}
