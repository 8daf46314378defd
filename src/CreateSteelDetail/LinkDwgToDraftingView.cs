/*
 * Links DWG files, including ones in subfolders, into drafting views. The command fills a dialog
 * with the names of the document's drafting view family types. It then hands the chosen original
 * view name, new view name and folder to SteelCommonFuncs.LinkDwgToDraftingView with a recursive
 * search. The class also has three helpers that find, delete or duplicate a drafting
 * ViewFamilyType by name in DbDoc; the two that edit the document each open their own transaction.
 */
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.IO;

namespace CreateSteelDetail
{
    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    internal class LinkDwgToDraftingView : SteelCommandBase
    {
        public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            //サブフォルダ内のdwgもlink対象とする

            //図面ファミリ　ドロップダウン用のリスト作成
            RvCommon.RvViewFamily objView=new RvCommon.RvViewFamily(DbDoc);
            // Only drafting family names go into the list, so the dialog offers drafting view
            // types alone.
            List<string> viewName= objView.GetViewFamilyNameList(ViewFamily.Drafting);

            LinkDwgToDraftingViewDlg objDlg= new LinkDwgToDraftingViewDlg();
            // The dialog starts at the root of drive C, with a fixed default text as its second
            // value.
            objDlg.SetInfo(@"c:\","すけるＴＯＮ",viewName);
            objDlg.ShowDialog();
            // Both Cancel and a dialog closed with no result end as Cancelled.
            if (objDlg.ResultStatus == LinkDwgToDraftingViewDlg.ResultStatusValue.Result_CANCEL ||
                objDlg.ResultStatus == LinkDwgToDraftingViewDlg.ResultStatusValue.Result_NONE)
            {
                return Result.Cancelled;
            }
            string ErrMsg;
            Result flg = SteelCommonFuncs.LinkDwgToDraftingView(DbDoc, objDlg.ViewOrgName, objDlg.ViewNewName, objDlg.FolderPath, out ErrMsg, SearchOption.AllDirectories);
            // An error box appears only for Failed with a non-empty message. Whatever the helper
            // returned, including Failed with no text, is passed back unchanged.
            if (flg == Result.Failed && ErrMsg.Length>0)
                RvCommon.RvMessageBox.Error(ErrMsg);
            return flg;
        }
        //指定ファミリ名の製作図ViewFamilyTypeを返却
        public ViewFamilyType GetViewFamilyTypeDraftingName(string kindName)
        {
            // Returns null when there is no document. Otherwise it returns the first drafting type
            // whose Name equals kindName exactly, or null when none matches.
            if (DbDoc == null)
                return null;

            var viewFamilyTypes = new FilteredElementCollector(DbDoc).OfClass(typeof(ViewFamilyType)).ToElements();
            ViewFamilyType familyType = null;
            foreach (Element elm in viewFamilyTypes)
            {
                ViewFamilyType viewType = elm as ViewFamilyType;
                if (viewType != null
                    && viewType.ViewFamily == ViewFamily.Drafting
                    && viewType.Name == kindName)
                {
                    familyType = viewType;
                    break;
                }
            }
            return familyType;
        }

        //指定ファミリ名の製作図ViewFamilyTypeを削除
        public void  DeleteViewFamilyTypeDrafting(string kindName)
        {
            // Nothing happens when no drafting type has that name. A delete that throws is logged
            // at Debug level and rolled back, so the caller gets neither an exception nor any sign
            // of the failure.
            ViewFamilyType familyType = GetViewFamilyTypeDraftingName(kindName);
            if (familyType != null)
            {
                using (Transaction delViewTrans = new Transaction(DbDoc, "View Delete"))
                 {
                delViewTrans.Start();
                try
                {
                    DbDoc.Delete(familyType.Id);
                    delViewTrans.Commit();
                    return;
                }
                catch (System.Exception e)
                {
                    SteelLogOut.Instance.Trace(RvCommon.RvLogOut.logOutLevel.Debug, 0, e.Message);
                    delViewTrans.RollBack();
                }
                }
            }
            return;
        }

        //指定ファミリ名の製作図ViewFamilyTypeを複製し、追加
        public ViewFamilyType CopyViewFamilyTypeDrafting(string kindName)
        {
            if (DbDoc == null)
                return null;

            // The first drafting ViewFamilyType found serves as the template. Its duplicate under
            // kindName is made in its own transaction, and the loop stops after that first attempt
            // whether it succeeds or fails.
            var viewFamilyTypes = new FilteredElementCollector(DbDoc).OfClass(typeof(ViewFamilyType)).ToElements();
            ViewFamilyType familyType = null;
            foreach (Element elm in viewFamilyTypes)
            {
                ViewFamilyType viewType = elm as ViewFamilyType;
                if (viewType != null
                    && viewType.ViewFamily == ViewFamily.Drafting)
                {
                    using (Transaction viewCopyTrans = new Transaction(DbDoc, "View Duplicate"))
                    {
                    viewCopyTrans.Start();
                    try
                    {
                        // If Duplicate throws, for example because the name is already taken,
                        // familyType keeps its null value and null is returned.
                        familyType = (ViewFamilyType)(viewType.Duplicate(kindName));
                        viewCopyTrans.Commit();
                        break;
                    }
                    catch (System.Exception e)
                    {
                        SteelLogOut.Instance.Trace(RvCommon.RvLogOut.logOutLevel.Debug, 0, e.Message);
                        viewCopyTrans.RollBack();
                            break;
                        }
                    }
                }
            }
            return familyType;
        }
    }
}
