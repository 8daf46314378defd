/*
 * Clears the check/confirmation color from family instances in the active view. The view must
 * first pass CheckViewForChangeColor and the user must confirm. The command then adds the
 * analysis-deletion parameters, collects targets with selection-only on and joint-numbered braces
 * excluded, and calls SetFamilyColor with a null color on each one inside a single transaction.
 */
using Autodesk.Revit.Creation;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Attributes;

using System.Collections.Generic;
using _Основа = System.Windows.Documents;
using System;
using System.Windows;
using System.Linq;
using RvCommon;
using Autodesk.Revit;

using static Autodesk.Revit.DB.SpecTypeId;
using System.Windows.Controls;

namespace CreateSteelDetail
{
    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    internal class ResetElementColor : SteelCommandBase
    {
        public override Autodesk.Revit.UI.Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            #region 要素のチェック／確認色一括解除
            //ビューのチェック
            if(0!=RvCommonFuncs.CheckViewForChangeColor(DbDoc.ActiveView))
            {
                RvMessageBox.Error(Properties.Resources.COM_CHANGE_COLOR_WARNING);
                return Result.Cancelled;
            }

            //解除しますか？
            if (RvMessageBox.YesNo("要素のチェック／確認色の解除をしますか？", true) != RvMessageBoxResults.Yes)
            {
                return Result.Cancelled;
            }

            //解析削除対象のパラメータ追加
            AddAnalysisOptionRCSteelDefine();

            bool IsSelect = true;                           //選択のみ対象
            bool IsExcludeJointNo = true;                   //継手No付きのブレースを除外する
            bool IsBrace = true;                            //ブレースを除外する
            bool IsDebug = true;                            // デバッグ出力
            int outFlag = 0;

            //!D20210127
            List<FamilyInstance> aList = GetExportTargetFamily(IsSelect, IsExcludeJointNo, IsBrace, IsDebug, outFlag);
            if (aList.Count <= 0)
            {
                RvMessageBox.Info("対象要素がありませんでした。\r\n処理を終了します。");
                return Result.Cancelled;
            }

            // SetFamilyColor receives this null color for every element, together with the fill
            // pattern id fetched inside the transaction.
            Color clr = null;
            ElementId fltID = null;

            using (Transaction tran = new Transaction(DbDoc, RvCommonFuncs.MenuCmdResetElementColor))
            {
                try
                {
                    tran.Start();

                    // The fill pattern id is fetched once and reused for every element.
                    fltID = RvCommonFuncs.GetFillPatternId(DbDoc);
                    foreach (FamilyInstance fi in aList)
                    {
                        RvCommonFuncs.SetFamilyColor(DbDoc.ActiveView, fi.Id, clr, fltID);
                    }

                    tran.Commit();
                }
                catch
                {
                    // An exception on any element rolls back all of them, so either every listed
                    // element is reset or none is.
                    tran.RollBack();
                    return Result.Failed;
                }
            }

            RvMessageBox.Info("要素のチェック／確認色の解除が終了しました。");
            return Result.Succeeded;
            #endregion
        }
    }
}
