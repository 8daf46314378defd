/*
 * Defines several Revit commands for steel members, each deriving from SteelCommandBase and
 * opening its own transactions. Most follow the same path: the user picks members with
 * SelectPickBuzai, a dialog collects options, and the changes are written inside one Transaction.
 * In the commands that change members one by one, each element gets its own SubTransaction, so an
 * exception on one member rolls back only that member. Option values are persisted through
 * SystemCommon.SaveParam or ParamEditSetInfoIO under AssemblyPath. The colour commands end by
 * passing families to CheckFamilyColor on the active view. The level offset command keeps its
 * selection and values in fields shared between ExecuteMain and Main.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using RvCommon;
using RvGeom;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CreateSteelDetail
{
    /// <summary>
    /// 柱取込設定コマンド
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class SteelInputPostColumnSetting : SteelCommandBase
    {
        /// <summary>メインメソッド</summary>
        /// <param name="cmdData">Revit用:コマンド PARAM</param>
        /// <param name="msg">Revit用:メッセージ出力用 PARAM</param>
        /// <param name="elems">Revit用:要素 PARAM</param>
        /// <returns>処理終了コード</returns>
        public override Autodesk.Revit.UI.Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            #region ユーザ選択

            // ユーザによる部材の選択
            List<FamilyInstance> selectedBuzais = new List<FamilyInstance>();
            // Only columns and posts can be picked here; beams, middle beams and braces are
            // disabled. A negative return from the picker is reported as Failed, while an empty
            // pick below is reported as Cancelled.
            if (SelectPickBuzai(
                ref selectedBuzais,
                ObjectType.Element, "属性設定する柱を選択してください。",
                pSelectColm: true, pSelectPost: true,
                pSelectBeam: false, pSelectMiddleBeam: false, pSelectBrace: false,
                pSelectResetColm: true,
                pCheckExclusion: false) < 0)
            {
                return Autodesk.Revit.UI.Result.Failed;
            }
            // A pick that succeeds but yields nothing stops here, before any dialog or saved
            // setting is touched.
            if (selectedBuzais.Count <= 0)
            {
                RvMessageBox.Info("属性設定する柱が選択されていません。\r\n処理を中止します。");
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            #endregion

            #region 間柱からの変換往路設定

            // 共通パラメータに前回値があるか？
            string sOldPost = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.POST_PARAM, out bool bOkPost);
            // Each out flag reports whether a previous value exists for that key. The four flags
            // are handed to the dialog below.
            string sOldColmGrp = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.SETATR_COLM_GRP, out bool bOkcolmgrp);
            string sOldPostGrp = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.SETATR_POST_GRP, out bool bOkPostgrp);
            string sOldAutoLevel = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.SETATR_COLM_AUTOLEVEL, out bool bAutop);

            // The constructor takes the found flags in the order column group, post group, auto
            // level, post, which differs from the order in which they are read above.
            SteelColumnSetDlg dlg = new SteelColumnSetDlg(bOkcolmgrp, bOkPostgrp, bAutop, bOkPost);
            dlg.ShowDialog();
            SteelColumnSetDlg.ResultStatusValue res = dlg.ResultStatus;
            // Cancel and None both leave before any setting is saved or any element is changed.
            if ((res == SteelColumnSetDlg.ResultStatusValue.Result_CANCEL) 
            || (res == SteelColumnSetDlg.ResultStatusValue.Result_NONE))
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            bool? bAutoColm = dlg.IsGroupColm;
            bool? bAutoLevel = dlg.IsCheckAutoLevel;
            bool? bAutoPost = dlg.IsGroupPost;
            bool? bPostFlag = dlg.IsBuzaiUse;
            // A null checkbox state is stored as "0", the same as unchecked. The value is written
            // only when it differs from the stored one, so an unchanged setting causes no write.
            string strVal = (bPostFlag != null && (bool)bPostFlag) ? "1" : "0";

            if (strVal != sOldPost)
            {
                // 共通パラメータへ書込み
                SystemCommon.SaveParam(AssemblyPath, SteelSystemCommon.ParamKey.POST_PARAM, strVal, true, SteelSystemCommon.SectionName.FamilySpec.ToString());
            }

            // The same encode, compare and save step is repeated for the column group, post group
            // and auto-level flags. Each is stored as "1" or "0" under the FamilySpec section.
            strVal = ((bool)bAutoColm) ? "1" : "0";

            if (strVal != sOldColmGrp)
                SystemCommon.SaveParam(AssemblyPath, SteelSystemCommon.ParamKey.SETATR_COLM_GRP, strVal, true, SteelSystemCommon.SectionName.FamilySpec.ToString());

            strVal = ((bool)bAutoPost) ? "1" : "0";
            if (strVal != sOldPostGrp)
                SystemCommon.SaveParam(AssemblyPath, SteelSystemCommon.ParamKey.SETATR_POST_GRP, strVal, true, SteelSystemCommon.SectionName.FamilySpec.ToString());
            strVal = ((bool)bAutoLevel) ? "1" : "0";
            if (strVal != sOldAutoLevel)
                SystemCommon.SaveParam(AssemblyPath, SteelSystemCommon.ParamKey.SETATR_COLM_AUTOLEVEL, strVal, true, SteelSystemCommon.SectionName.FamilySpec.ToString());

            #endregion

            // One outer transaction holds all edits. Per-element SubTransactions inside it let one
            // failing member be rolled back while the others are committed together at the end.
            using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(DbDoc, RvCommonFuncs.MenuCmdSteelInputPostColumnSetting))
            {
                trans.Start();
                // iVal is 1 when auto level is checked and 0 otherwise. It serves both as part of
                // the grouping condition and as the value written to extension storage.
                int iVal = ((bool)bAutoLevel) ? 1 : 0;
                foreach (var buzai in selectedBuzais)
                {
                    // The list is already typed as FamilyInstance, so this cast only filters out
                    // null entries.
                    FamilyInstance fi = buzai as FamilyInstance;
                    if (fi == null)
                        continue;

                    // 考え方
                    // ・本コマンドでは採用に関する設定のみ行う
                    // ・連携対象外に関する情報はここでは設定しない

                    SteelColm col = new SteelColm(fi);
                    // Elements that SteelColm does not accept are skipped and get no change.
                    if (!col.IsInstanceNull())
                    {
                        // The post state is read before SetPost runs. The grouping decision below
                        // therefore uses the state the member had before this command changed it.
                        // For example, a column that is turned into a post in this same pass can
                        // still be grouped.
                        bool bHidzuke = col.IsPost();

                        // 柱間隔を採用（間柱フラグ）
                        using (var STrans = new Autodesk.Revit.DB.SubTransaction(DbDoc))
                        {
                            STrans.Start();
                            try
                            {
                                // 柱間隔にする設定
                                if ((bool)bAutoPost)
                                {
                                    // The post flag is changed only when the post group option is
                                    // on. The value written is the dialog's IsBuzaiUse choice.
                                    col.SetPost((bool)bPostFlag);
                                }

                                // 柱をグループ化（箱方法）
                                if ((bool)bAutoColm && !bHidzuke && iVal == 1)
                                {
                                    // The storage value is written only for non-posts, and only
                                    // when both column grouping and auto level are on. Because
                                    // iVal must be 1 to get here, this command only ever writes 1.
                                    // Resetting it to 0 is done by
                                    // SteelInputInitBuzaiUseParameter.
                                    SteelExtensionStorage.Instance.SetElementMainExtStorage01(DbDoc, fi.Id, iVal);
                                }

                                STrans.Commit();
                            }
                            catch (Exception)
                            {
                                // The exception is swallowed. The member keeps its previous state
                                // and the loop moves on without a message.
                                STrans.RollBack();
                            }
                        }
                    }
                }
                trans.Commit();
            }
            // Called only after the outer transaction has committed.
            EndMessageDialog("");
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    /// <summary>
    /// 連携対象外設定コマンド
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class SteelInputExclusionSetting : SteelCommandBase
    {
        /// <summary>メインメソッド</summary>
        /// <param name="cmdData">Revit用:コマンド PARAM</param>
        /// <param name="msg">Revit用:メッセージ出力用 PARAM</param>
        /// <param name="elems">Revit用:要素 PARAM</param>
        /// <returns>処理終了コード</returns>
        public override Autodesk.Revit.UI.Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            #region ユーザ選択

            // ユーザによる部材の選択
            List<FamilyInstance> selectedBuzais = new List<FamilyInstance>();
            // Every member kind can be picked, and pCheckExclusion is set, unlike in the other
            // pick calls in this file.
            if (SelectPickBuzai(
                ref selectedBuzais,
                ObjectType.Element, "連携対象外に設定する柱・梁・ブレースを選択してください。",
                pSelectColm: true, pSelectPost: true,
                pSelectBeam: true, pSelectMiddleBeam: true, pSelectBrace: true,
                pSelectResetColm: true,
                pCheckExclusion: true) < 0)
            {
                // A negative picker result aborts with Failed before any transaction is opened.
                return Autodesk.Revit.UI.Result.Failed;
            }
            if (selectedBuzais.Count <= 0)
            {
                RvMessageBox.Info("連携対象外に設定する部材が選択されていません。\r\n処理を中止します。");
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            #endregion

            using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(DbDoc, RvCommonFuncs.MenuCmdSteelInputExclusionSetting))
            {
                trans.Start();
                foreach (var buzai in selectedBuzais)
                {
                    FamilyInstance fi = buzai as FamilyInstance;
                    if (fi == null)
                        continue;

                    // 梁部材クラスへのダウンキャストが可能か？
                    SteelGirder girder = new SteelGirder(fi);
                    if (!girder.IsInstanceNull())
                    {
                        // 連携対象外を設定
                        using (var STrans = new Autodesk.Revit.DB.SubTransaction(DbDoc))
                        {
                            STrans.Start();
                            try
                            {
                                // Writes the exclusion value with false as the third argument, the
                                // opposite of the true that the clearing command passes for the
                                // same key. The return code is ignored.
                                RvCommonFuncs.SetParamInstanceBuzaiUse(fi, SteelCommonConst.SharedParamValue.BUZAI_USE_EXCLUSION, false);

                                STrans.Commit();
                            }
                            catch (Exception)
                            {
                                // A failed write undoes only this member. The outer transaction
                                // still commits the rest.
                                STrans.RollBack();
                            }
                        }
                    }
                }
                trans.Commit();
            }
            EndMessageDialog("");
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    /// <summary>
    /// 部材使用の属性をクリアするコマンド
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class SteelInputInitBuzaiUseParameter : SteelCommandBase
    {
        /// <summary>メインメソッド</summary>
        /// <param name="cmdData">Revit用:コマンド PARAM</param>
        /// <param name="msg">Revit用:メッセージ出力用 PARAM</param>
        /// <param name="elems">Revit用:要素 PARAM</param>
        /// <returns>処理終了コード</returns>
        public override Autodesk.Revit.UI.Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            #region ユーザ選択

            // ユーザによる部材の選択
            List<FamilyInstance> selectedBuzais = new List<FamilyInstance>();
            // All member kinds can be picked. Which attributes are actually cleared depends on the
            // dialog choices made afterwards.
            if (SelectPickBuzai(
                ref selectedBuzais,
                ObjectType.Element, "属性設定を解除する部材を選択してください。",
                pSelectColm: true, pSelectPost: true,
                pSelectBeam: true, pSelectMiddleBeam: true, pSelectBrace: true,
                pSelectResetColm: true,
                pCheckExclusion: false) < 0)
            {
                return Autodesk.Revit.UI.Result.Failed;
            }
            if (selectedBuzais.Count <= 0)
            {
                RvMessageBox.Info("属性設定を解除する部材が選択されていません。\r\n処理を中止します。");
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            #endregion

            // 解除の設定フォーム
            SteelInitBuzaiUseParamDlg dlg = new SteelInitBuzaiUseParamDlg();
            dlg.ShowDialog();
            SteelInitBuzaiUseParamDlg.ResultStatusValue res = dlg.ResultStatus;
            // Cancel and None return before any search or change. Every other result continues.
            switch (res)
            {
                // キャンセル
                case SteelInitBuzaiUseParamDlg.ResultStatusValue.Result_CANCEL:
                case SteelInitBuzaiUseParamDlg.ResultStatusValue.Result_NONE:
                    return Autodesk.Revit.UI.Result.Cancelled;

                default:
                    break;
            }
            // 柱
            bool bColumn = true;

            // 梁
            bool bBeam = true;

            // 連携対象外情報
            bool bKaigai = false;

            // The dialog choices become search filters. Columns are searched only if post or
            // auto-level clearing is chosen, and beams only if middle-beam or weld clearing is
            // chosen. Example: with only IsColmAutoLevel checked, bColumn is true and bBeam and
            // bKaigai are false.
            if (!dlg.IsPost
            && !dlg.IsColmAutoLevel)
            {
                bColumn = false;
            }
            if (!dlg.IsMiddleBeam
            && !dlg.IsBeamWeld)
            {
                bBeam = false;
            }
            // Clearing the exclusion flag forces all three filters on, because excluded members
            // may be columns, beams or braces.
            if (dlg.IsExclusion == true)
            {
                bBeam = bColumn = bKaigai = true;
            }

            // The picked instances are copied into a List of Element because that is the type
            // GetExportTargetFamily takes here.
            List<Element> targetElms = new List<Element>();
            foreach (var item in selectedBuzais)
            {
                targetElms.Add(item);
            }
            // bColumn is passed twice, as the column filter and as the auto-level flag filter.
            List<FamilyInstance> targetFamilys = GetExportTargetFamily(
                targetElms,
                bColumn, //pCheckColumn
                bBeam,   //pCheckBeam
                bKaigai, //pCheckRenkeiTaisyogai
                bColumn, //pCheckAutoLevelFlag
                0        //pCheckFamily
                );
            // If no member matches the filters, the command ends as Succeeded without opening a
            // transaction or showing the end message.
            if (targetFamilys.Count <= 0)
            {
                return Autodesk.Revit.UI.Result.Succeeded;
            }

            // iVal is shared across the loop. GetElementMainExtStorage01 overwrites it for each
            // member before it is tested.
            int iVal = 0;
            // Collects the members on which at least one clear reported 0. Only these members are
            // recoloured after the transaction.
            List<ElementId> existFamilyIds = new List<ElementId>();
            using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(DbDoc, RvCommonFuncs.MenuCmdSteelInputInitBuzaiUseParameter))
            {
                trans.Start();
                foreach (var buzai in targetFamilys)
                {
                    if (buzai == null)
                        continue;

                    // The model type decides which attributes apply. Columns, posts and RC columns
                    // take post, auto-level and exclusion. Girders and beams take middle-beam,
                    // weld and exclusion. Braces take only exclusion.
                    SteelDefine.ModelType modelType = SteelDefine.Instance.GetModelType(buzai);

                    using (var STrans = new Autodesk.Revit.DB.SubTransaction(DbDoc))
                    {
                        STrans.Start();
                        try
                        {
                            // -1 marks an attribute that was not attempted. Only a return of
                            // exactly 0 counts as a change for highlighting.
                            int colPostRtn = -1;
                            int colAutolevelRtn = -1;
                            int colKaigaiRtn = -1;
                            int bMiddleBeamRtn = -1;
                            int bWeldBeamRtn = -1;
                            if (modelType == SteelDefine.ModelType.Column
                            || modelType == SteelDefine.ModelType.Post
                            || modelType == SteelDefine.ModelType.RCColumn)
                            {
                                if (dlg.IsPost != false)
                                {
                                    bool bValue = true;
                                    colPostRtn = RvCommonFuncs.SetParamInstanceBuzaiUse(buzai, SteelCommonConst.SharedParamValue.BUZAI_USE_POST, bValue);
                                }

                                if (dlg.IsColmAutoLevel != false)
                                {
                                    // Auto level is reset only when the storage read succeeds and
                                    // the stored value is 1. That path writes 0 and records 0. A
                                    // stored 0 or a failed read leaves the result at -1, so the
                                    // member is not highlighted for it.
                                    if (SteelExtensionStorage.Instance.GetElementMainExtStorage01(ref iVal, DbDoc, buzai.Id))
                                    {
                                        if (iVal == 1)
                                        {
                                            SteelExtensionStorage.Instance.SetElementMainExtStorage01(DbDoc, buzai.Id, 0);
                                            colAutolevelRtn = 0;
                                        }
                                    }
                                }

                                if (dlg.IsExclusion != false)
                                {
                                    bool bValue = true;
                                    colKaigaiRtn = RvCommonFuncs.SetParamInstanceBuzaiUse(buzai, SteelCommonConst.SharedParamValue.BUZAI_USE_EXCLUSION, bValue);
                                }
                            }
                            else if (modelType == SteelDefine.ModelType.Girder
                            || modelType == SteelDefine.ModelType.Beam)
                            {
                                if (dlg.IsMiddleBeam != false)
                                {
                                    bool bValue = true;
                                    bMiddleBeamRtn = RvCommonFuncs.SetParamInstanceBuzaiUse(buzai, SteelCommonConst.SharedParamValue.BUZAI_USE_MIDDLE_BEAM, bValue);
                                }

                                if (dlg.IsBeamWeld != false)
                                {
                                    bool bValue2 = true;

                                    // Weld start and weld end are cleared separately. Example: if
                                    // the start returns -1 and the end returns 0, bWeldBeamRtn
                                    // becomes 0 and the member is highlighted.
                                    bWeldBeamRtn = RvCommonFuncs.SetParamInstanceBuzaiUse(buzai, SteelCommonConst.SharedParamValue.BUZAI_USE_WELD_START, bValue2);
                                    int result2 = RvCommonFuncs.SetParamInstanceBuzaiUse(buzai, SteelCommonConst.SharedParamValue.BUZAI_USE_WELD_END, bValue2);

                                    if (bWeldBeamRtn != 0 && result2 == 0)
                                        bWeldBeamRtn = result2; //一方の梁部材だけに設定されていることもあるので
                                }

                                // Beams reuse colKaigaiRtn for the exclusion result, so the final
                                // check below covers every member type with one variable.
                                if (dlg.IsExclusion != false)
                                {
                                    bool bValue = true;
                                    colKaigaiRtn = RvCommonFuncs.SetParamInstanceBuzaiUse(buzai, SteelCommonConst.SharedParamValue.BUZAI_USE_EXCLUSION, bValue);
                                }
                            }
                            else if (modelType == SteelDefine.ModelType.Brace)
                            {
                                if (dlg.IsExclusion != false)
                                {
                                    bool bValue = true;
                                    colKaigaiRtn = RvCommonFuncs.SetParamInstanceBuzaiUse(buzai, SteelCommonConst.SharedParamValue.BUZAI_USE_EXCLUSION, bValue);
                                }
                            }

                            // One successful clear of any attribute is enough to record the
                            // member.
                            if (colPostRtn == 0
                            || bMiddleBeamRtn == 0
                            || colAutolevelRtn == 0
                            || colKaigaiRtn == 0
                            || bWeldBeamRtn == 0
                            )
                            {
                                existFamilyIds.Add(buzai.Id);
                            }

                            STrans.Commit();
                        }
                        catch (Exception)
                        {
                            // On an exception, only this member's sub-transaction is rolled back.
                            STrans.RollBack();
                        }
                    }
                }
                // The outer commit happens before the colour step, so the cleared attributes stay
                // in place even if recolouring does not complete.
                trans.Commit();
            }

            // 確認色設定に一時変更する
            Autodesk.Revit.DB.View actView = DbDoc.ActiveView;
            ElementId materialId = RvCommonFuncs.GetFillPatternId(DbDoc, "");
            List<FamilyInstance> famList = new List<FamilyInstance>();
            // The recorded ids are looked up again after the commit. Missing elements and elements
            // that are not family instances are dropped. The rest are passed to CheckFamilyColor
            // with every apply flag false and every colour null.
            foreach (var elmId in existFamilyIds)
            {
                var elm = DbDoc.GetElement(elmId);
                if (elm == null)
                    continue;

                FamilyInstance fi = elm as FamilyInstance;
                if (fi == null)
                    continue;

                famList.Add(fi);
            }

            // 確認色の変更一時適用
            CheckFamilyColor(
                actView,
                famList,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                "ファミリ確認色変更"
                );

            // Shown after both the commit and the colour call.
            EndMessageDialog("");
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    /// <summary>
    /// ファミリの確認色設定コマンド
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class SteelInputFamilyColorSetting : SteelCommandBase
    {
        /// <summary>メインメソッド</summary>
        /// <param name="cmdData">Revit用:コマンド PARAM</param>
        /// <param name="msg">Revit用:メッセージ出力用 PARAM</param>
        /// <param name="elems">Revit用:要素 PARAM</param>
        /// <returns>処理終了コード</returns>
        public override Autodesk.Revit.UI.Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // 前回値の取得
            bool bAppPost = true;
            // These defaults are passed by ref to ParamEditSetInfoIO with mode 0 to load the
            // previous settings. The same call with mode 1 later saves the dialog's values back.
            bool bAppMiddleBeam = true;
            string sPostColorStr = string.Empty;
            string sMiddleColorStr = string.Empty;

            bool bAppAutoLevel = false;
            string sAutoLevelColorStr = string.Empty;
            // sReserveStr is never changed in this method. It is only carried through both calls,
            // so whatever the load returned is saved back unchanged.
            string sReserveStr = string.Empty;

            bool bAppMiddleBeam2 = true;
            string sMiddleColorStr2 = string.Empty;

            bool bAppWeld = false;
            string sWeldColorStr = string.Empty;

            bool bKaigaiApp = true;
            string sKaigaiColorStr = string.Empty;
            bool bKaigaiApp2 = true;
            string sKaigaiColorStr2 = string.Empty;

            SteelSystemCommon.Instance.ParamEditSetInfoIO(
                0, AssemblyPath,
                ref bAppPost, ref bAppMiddleBeam,
                ref sPostColorStr, ref sMiddleColorStr,
                ref bAppAutoLevel, ref sAutoLevelColorStr,
                ref sReserveStr,
                ref bAppMiddleBeam2, ref sMiddleColorStr2,
                ref bKaigaiApp, ref sKaigaiColorStr,
                ref bKaigaiApp2, ref sKaigaiColorStr2,
                ref bAppWeld, ref sWeldColorStr
                );

            // Each stored colour string is turned into a Revit Color, so the dialog opens with the
            // previous colours.
            Autodesk.Revit.DB.Color postColor = RvCommonFuncs.GetColorFromString(sPostColorStr);
            Autodesk.Revit.DB.Color middleColor = RvCommonFuncs.GetColorFromString(sMiddleColorStr);
            Autodesk.Revit.DB.Color autoLevelColor = RvCommonFuncs.GetColorFromString(sAutoLevelColorStr);
            Autodesk.Revit.DB.Color middleColor2 = RvCommonFuncs.GetColorFromString(sMiddleColorStr2);
            Autodesk.Revit.DB.Color weldColor = RvCommonFuncs.GetColorFromString(sWeldColorStr);
            Autodesk.Revit.DB.Color kaigaiColor = RvCommonFuncs.GetColorFromString(sKaigaiColorStr);
            Autodesk.Revit.DB.Color kaigaiColor2 = RvCommonFuncs.GetColorFromString(sKaigaiColorStr2);

            #region 色設定

            // The dialog receives every stored colour together with its apply flag.
            SteelFamilyColorSetDlg dlg = new SteelFamilyColorSetDlg(postColor, middleColor, autoLevelColor, bAppPost, bAppMiddleBeam, bAppAutoLevel, middleColor2, bAppMiddleBeam2, kaigaiColor, kaigaiColor2, bKaigaiApp, bKaigaiApp2, weldColor, bAppWeld);
            dlg.ShowDialog();
            SteelFamilyColorSetDlg.ResultStatusValue res = dlg.ResultStatus;

            // Cancel and None return before anything is saved or recoloured.
            switch (res)
            {
                // キャンセル
                case SteelFamilyColorSetDlg.ResultStatusValue.Result_CANCEL:
                case SteelFamilyColorSetDlg.ResultStatusValue.Result_NONE:
                    return Autodesk.Revit.UI.Result.Cancelled;

                default:
                    break;
            }

            // 共通パラメータへ保存
            sPostColorStr = RvCommonFuncs.GetStringFromColor(dlg.PostColor);
            // All seven colours are read back from the dialog and saved, including colours whose
            // apply flag is off.
            sMiddleColorStr = RvCommonFuncs.GetStringFromColor(dlg.MiddleColor);
            sAutoLevelColorStr = RvCommonFuncs.GetStringFromColor(dlg.AutoLevelColor);
            sMiddleColorStr2 = RvCommonFuncs.GetStringFromColor(dlg.MiddleColor2);
            sWeldColorStr = RvCommonFuncs.GetStringFromColor(dlg.WeldColor);
            sKaigaiColorStr = RvCommonFuncs.GetStringFromColor(dlg.ExclusionColor);
            sKaigaiColorStr2 = RvCommonFuncs.GetStringFromColor(dlg.ExclusionColor2);

            // Every flag is first set to true. Each is then cleared only when its dialog value is
            // exactly false, so a null dialog value counts as applied. Auto level is the exception
            // and is taken straight from the dialog.
            bAppPost = bAppMiddleBeam = bAppAutoLevel = bAppMiddleBeam2 = bAppWeld = bKaigaiApp = bKaigaiApp2 = true;

            if (dlg.IsPost == false)
                bAppPost = false;

            if (dlg.IsMiddleBeam == false)
                bAppMiddleBeam = false;

            bAppAutoLevel = (bool)dlg.IsAutoLevel;

            if (dlg.IsMiddleBeam2 == false)
                bAppMiddleBeam2 = false;

            if (dlg.IsWeldBeam == false)
                bAppWeld = false;

            if (dlg.IsExclusion == false)
                bKaigaiApp = false;

            if (dlg.IsExclusion2 == false)
                bKaigaiApp2 = false;

            SteelSystemCommon.Instance.ParamEditSetInfoIO(
                1, AssemblyPath,
                ref bAppPost, ref bAppMiddleBeam,
                ref sPostColorStr, ref sMiddleColorStr,
                ref bAppAutoLevel, ref sAutoLevelColorStr,
                ref sReserveStr,
                ref bAppMiddleBeam2, ref sMiddleColorStr2,
                ref bKaigaiApp, ref sKaigaiColorStr,
                ref bKaigaiApp2, ref sKaigaiColorStr2,
                ref bAppWeld, ref sWeldColorStr
                );

            // Saving happens before this branch. On Result_DEL the dialog's settings are still
            // stored, and only the colours used for this run are cleared. Five apply flags are
            // forced on with null colours, while bAppAutoLevel and bKaigaiApp2 keep their dialog
            // values.
            if (res == SteelFamilyColorSetDlg.ResultStatusValue.Result_DEL)
            {
                middleColor = null;
                postColor = null;
                autoLevelColor = null;
                weldColor = null;
                kaigaiColor = null;
                kaigaiColor2 = null;
                middleColor2 = null;

                bAppPost = bAppMiddleBeam = bAppMiddleBeam2 = bKaigaiApp = bAppWeld = true;
            }
            else
            {
                // Outside delete mode, each colour is kept only when its apply flag is on and is
                // null otherwise.
                if (bAppAutoLevel == true)
                    autoLevelColor = dlg.AutoLevelColor;
                else
                    autoLevelColor = null;

                if (bAppPost == true)
                    postColor = dlg.PostColor;
                else
                    postColor = null;

                if (bAppMiddleBeam == true)
                    middleColor = dlg.MiddleColor;
                else
                    middleColor = null;

                if (bAppAutoLevel == true) //bAppAutoLevel の使用条件に関連するので、位置の変更禁止
                    bAppPost = true;

                if (bAppMiddleBeam2 == true)
                    middleColor2 = dlg.MiddleColor2;
                else
                    middleColor2 = null;

                if (bAppWeld == true)
                    weldColor = dlg.WeldColor;
                else
                    weldColor = null;

                if (bKaigaiApp == true)
                    kaigaiColor = dlg.ExclusionColor;
                else
                    kaigaiColor = null;

                if (bKaigaiApp2 == true)
                    kaigaiColor2 = dlg.ExclusionColor2;
                else
                    kaigaiColor2 = null;
            }
            #endregion

            #region 図面全体の部材を取得

            // Columns are searched when bAppPost is on. Beams are left out only when both
            // middle-beam flags are off. Turning on the first exclusion colour forces all three
            // searches on, while bKaigaiApp2 has no effect on the search.
            bool bWithBeams = bAppPost;
            bool bCheckBeamKensaku = true;
            bool bKaigai = false;
            if (bAppMiddleBeam == false
            && bAppMiddleBeam2 == false)
            {
                bCheckBeamKensaku = false;
            }
            if (bKaigaiApp == true)
            {
                bWithBeams = bCheckBeamKensaku = bKaigai = true;
            }

            // 連携対象が「柱」「梁」「ブレース」の場合のファミリ取得
            List<FamilyInstance> serachFamilys = GetExportTargetFamily(
                bWithBeams,
                pCheckBeamKensaku: bCheckBeamKensaku,
                pCheckKaigai: bKaigai,
                bIsSearchDesignAll: true,
                pCheckFamily: 0
                );

            // If nothing is found, the command ends as Succeeded, but the settings saved above
            // remain stored.
            if (serachFamilys.Count <= 0)
            {
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            #endregion

            //
            // ファミリの確認色変更
            // 
            // (1) ここまではトランザクション無し
            // (2) ここからファミリの確認色変更は独自のトランザクション
            // (3) ファミリの確認色変更が中断になった場合でもここまでのたパラメータ変更は確定

            Autodesk.Revit.DB.View actView = DbDoc.ActiveView;
            ElementId materialId = RvCommonFuncs.GetFillPatternId(DbDoc, "");

            // 確認色の変更
            CheckFamilyColor(
                actView,
                serachFamilys,
                bAppMiddleBeam,
                bAppPost,
                bAppAutoLevel,
                bAppMiddleBeam2,
                bKaigaiApp,
                bKaigaiApp2,
                bAppWeld,
                middleColor,
                postColor,
                autoLevelColor,
                middleColor2,
                kaigaiColor,
                kaigaiColor2,
                weldColor,
                RvCommonFuncs.MenuCmdSteelInputFamilyColorSetting
                );

            // Reached after CheckFamilyColor has run on every member found.
            EndMessageDialog("");
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    /// <summary>
    /// 始終端レベルオフセット設定コマンド
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class SetGirderLevelOffset : SteelCommandBase
    {
        /// <summary>
        /// Filled by SelectPickBuzai in ExecuteMain and read by Main. Main therefore depends on
        /// ExecuteMain having run first on the same instance.
        /// </summary>
        private List<Autodesk.Revit.DB.FamilyInstance> targetElems = new List<Autodesk.Revit.DB.FamilyInstance>();
        /// <summary>
        /// Index 0 holds the start offset and index 1 the end offset, in the millimetre values
        /// exchanged with the dialog.
        /// </summary>
        private double[] dLevelOffset = new double[2];
        private bool bAnalyMoveSave { get; set; }

        /// <summary>
        /// Pairs each beam instance with its SteelGirder wrapper and the two end points of its
        /// analytical curve, as captured before any offset is applied.
        /// </summary>
        private class LevelOffsetInfo
        {
            public FamilyInstance FamInst { get; set; }
            public SteelGirder SteelGirder { get; set; }
            public XYZ CurveStart { get; set; }
            public XYZ CurveEnd { get; set; }

            /// <summary>コンストラクタ</summary>
            public LevelOffsetInfo(FamilyInstance fi, SteelGirder g, XYZ start, XYZ end)
            {
                FamInst = fi;
                SteelGirder = g;
                CurveStart = start;
                CurveEnd = end;
            }
        }

        /// <summary>メインメソッド</summary>
        /// <param name="cmdData">Revit用:コマンド PARAM</param>
        /// <param name="msg">Revit用:メッセージ出力用 PARAM</param>
        /// <param name="elems">Revit用:要素 PARAM</param>
        /// <returns>処理終了コード</returns>
        public override Autodesk.Revit.UI.Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            #region ユーザ選択

            // ユーザによる部材の選択
            if (SelectPickBuzai(ref targetElems,
                ObjectType.Element, "始端/終端レベル オフセットを設定する梁を選択してください。",
                pSelectColm: false, pSelectPost: false, 
                pSelectBeam: true, pSelectMiddleBeam: true, pSelectBrace: false,
                pSelectResetColm: false, 
                pCheckExclusion: false) < 0)
            {
                return Autodesk.Revit.UI.Result.Failed;
            }
            if(targetElems.Count <= 0)
            {
                RvMessageBox.Info("梁が選択されていません。\r\n処理を中止します。");
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            #endregion

            // 始端/終端レベルのオフセット値を取得。
            dLevelOffset[0] = 0; //始端
            dLevelOffset[1] = 0; //終端


            // Only a single selection pre-fills the dialog with the beam's current end elevations.
            // With several beams selected, both fields start at 0.
            if (targetElems.Count == 1)
            {
                Autodesk.Revit.DB.FamilyInstance fi2 = targetElems[0];
                if (fi2 != null)
                {
                    // 梁部材クラスへのダウンキャストが可能か？
                    SteelGirder girder = new SteelGirder(fi2);
                    if(!girder.IsInstanceNull())
                    {
                        // The built-in elevation parameter is read in Revit internal feet and
                        // converted for display. Example: 0.5 ft gives 152.4 mm.
                        Autodesk.Revit.DB.Parameter value = girder.FamilyInstance.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION);
                        if (value != null)
                        {
                            double fVal = value.AsDouble();
                            dLevelOffset[0] = RvGeomFuncs.FeetToMm(fVal);
                        }

                        value = girder.FamilyInstance.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION);
                        if (value != null)
                        {
                            double fVal = value.AsDouble();
                            dLevelOffset[1] = RvGeomFuncs.FeetToMm(fVal);
                        }
                    }
                }
            }

            SetGirderLevelOffsetDlg dlg = new SetGirderLevelOffsetDlg(dLevelOffset[0], dLevelOffset[1]);
            dlg.ShowDialog();

            // Any result other than OK cancels, and the selection is left unchanged.
            if(dlg.ResultStatus != SetGirderLevelOffsetDlg.ResultStatusValue.Result_OK)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            dLevelOffset[0] = dlg.dStartLvOfs;
            dLevelOffset[1] = dlg.dEndLvOfs;
            bAnalyMoveSave = dlg.bAnalyMoveSave;

            // The end message is shown only when Main succeeds, but the command reports Succeeded
            // to Revit either way.
            if (Main() == Autodesk.Revit.UI.Result.Succeeded)
            {
                EndMessageDialog("");
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Works in two phases. The first transaction records the analytical curve end points of
        /// each valid beam and regenerates the document. The second applies the start and end
        /// offsets to the recorded beams.
        /// </summary>
        public Autodesk.Revit.UI.Result Main()
        {
            // コマンドの実行結果
            Autodesk.Revit.UI.Result res = Autodesk.Revit.UI.Result.Succeeded;

            // 梁配置点取得処理
            List<LevelOffsetInfo> lstInfos = new List<LevelOffsetInfo>();
            using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(DbDoc, RvCommonFuncs.MenuCmdSetGirderLevelOffset_SetOffset))
            {
                trans.Start();
                foreach (var item in targetElems)
                {
                    FamilyInstance fi2 = item as FamilyInstance;
                    if (fi2 != null)
                    {
                        // 梁部材クラスへのダウンキャストが可能か？
                        SteelGirder girder = new SteelGirder(fi2);
                        if(!girder.IsInstanceNull())
                        {
                            Autodesk.Revit.DB.Structure.AnalyticalElement analyticalElement;
                            // Beams without an analytical element or curve are not added to
                            // lstInfos and so receive no offset.
                            RvGeomFuncs.GetAnalyticalElement(DbDoc, AnalyticalMgr, fi2, out analyticalElement);
                            if (analyticalElement != null)
                            {
                                Curve actCurve = analyticalElement.GetCurve();
                                if (actCurve != null)
                                {
                                    Autodesk.Revit.DB.XYZ startPt = actCurve.GetEndPoint(0);
                                    Autodesk.Revit.DB.XYZ endPt = actCurve.GetEndPoint(1);
                                    LevelOffsetInfo info = new LevelOffsetInfo(fi2, girder, startPt, endPt);
                                    lstInfos.Add(info);
                                }
                            }
                        }
                    }
                }
                // Regenerate runs before the first commit, so the document is up to date before
                // the offsets are written.
                DbDoc.Regenerate();
                trans.Commit();
            }

            // オフセット値の設定
            using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(DbDoc, RvCommonFuncs.MenuCmdSetGirderLevelOffset_SetOffset))
            {
                trans.Start();
                try
                {
                    foreach (var info in lstInfos)
                    {
                        // Each end of each beam is committed on its own, and the same Transaction
                        // object is restarted when it is not in the Started state. Example: three
                        // beams give six commits.
                        for(int idx = 0; idx < 2; ++idx)
                        {
                            // オフセット値をセット
                            if(trans.GetStatus() != Autodesk.Revit.DB.TransactionStatus.Started)
                            {
                                trans.Start();
                            }

                            // idx selects which end gets which value: 0 sets the start with
                            // dLevelOffset[0], and 1 sets the end with dLevelOffset[1].
                            info.SteelGirder.SetStructualBeamEndElevation(dLevelOffset[idx], idx);
                            trans.Commit();
                        }

                    }
                }
                catch (System.Exception)
                {
                    // Only the end in progress is undone. Ends committed in earlier passes keep
                    // their new offsets, and the method returns Failed.
                    trans.RollBack(); //中断したらタスク項目ロールバック
                    res = Autodesk.Revit.UI.Result.Failed;
                }
                // On normal completion the last pass leaves the transaction Committed and after
                // an exception it is rolled back, so this branch only runs when the transaction is
                // still started, for example when the list is empty.
                if(trans.GetStatus() == Autodesk.Revit.DB.TransactionStatus.Started)
                {
                    trans.Commit();
                }
            }
            return res;
        }
    }

    /// <summary>
    /// 優先通芯を設定する
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class SteelInputPriorityGrid : SteelCommandBase
    {
        /// <summary>
        /// メインメソッド
        /// </summary>
        public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // 図面上の通芯を取得
            List<ElementId> addSource = new List<ElementId>();
            // Every grid in the document, skipping nulls, is offered in the dialog as a candidate.
            foreach (var item in FetchElements(typeof(Autodesk.Revit.DB.Grid), Autodesk.Revit.DB.BuiltInCategory.OST_Grids))
            {
                if (item != null)
                    addSource.Add(item.Id);
            }

            // 前出しの優先通芯を取得
            SteelCreateDataStorage.CommonData01 commonData = new SteelCreateDataStorage.CommonData01();
            // The previously saved priority grids are loaded from the common data storage and used
            // as the dialog's initial selection.
            SteelCreateDataStorage.Instance.GetCommonData01(ref commonData, DbDoc);
            List<ElementId> defaultTarget = commonData.vLinkPriorityGridIds;

            // 優先通芯設定ダイアログを表示
            SteelPriorityGridDlg dlg = new SteelPriorityGridDlg(DbDoc, addSource, defaultTarget);
            dlg.ShowDialog();

            // 戻り値を取得
            SteelPriorityGridDlg.ResultStatusValue res = dlg.ResultStatus;
            // Cancel and None leave without touching the storage. Any other result continues to
            // the save.
            switch (res)
            {
                // キャンセル
                case SteelPriorityGridDlg.ResultStatusValue.Result_CANCEL:
                case SteelPriorityGridDlg.ResultStatusValue.Result_NONE:
                    return Result.Cancelled;
            }

            // 優先通芯情報を保存
            commonData.vLinkPriorityGridIds = dlg.ListPriGrid;

            // 鉄骨共通情報ストレージに書き込み
            bool bRes = false;
            using (Transaction trans = new Autodesk.Revit.DB.Transaction(DbDoc, RvCommonFuncs.MenuCmdSteelInputPriorityGrid))
            {
                try
                {
                    trans.Start();
                    // The open transaction is handed to SetCommonData01, and its boolean result
                    // decides the command's return value.
                    bRes = SteelCreateDataStorage.Instance.SetCommonData01(commonData, DbDoc, trans, "");
                }
                catch
                {
                    // Any exception rolls back the transaction and turns the command result into
                    // Failed.
                    trans.RollBack();
                    bRes = false;
                }
            }
            if (!bRes) return Autodesk.Revit.UI.Result.Failed;

            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    /// <summary>
    /// ファミリロードコマンド
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    internal class ImportDefineFamilyLoad : SteelCommandBase
    {
        public override Autodesk.Revit.UI.Result ExecuteMain(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //確認プロンプト
            string famPath = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.FAMILY_PATH);
            // The prompt shows the full path of the definition file under AssemblyPath and the
            // stored family path, so the user can check both before loading.
            string sMessage = "インポート定義よりファミリをロードしますか？\n\n■定義ファイル\n" + Path.Combine(AssemblyPath, SteelDefineXmlPath) + "\n\n■ファミリパス\n" + famPath;
            int result = RvMessageBox.YesNo(sMessage);
            // A YesNo result of 0 is treated as a refusal.
            if (result == 0)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            // リストを取得
            SteelDefine.Instance.LogOut();   // ファミリターゲットを初期化
            // An empty family list from the definition stops the command with an error before any
            // load is attempted.
            if (SteelDefine.Instance.GetFamilyList().Count <= 0)
            {
                RvMessageBox.Error("インポート定義のファミリ名リストの取得に失敗しました。");
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            // ファミリをロード
            result = CheckExistFamily(SteelDefine.Instance.GetFamilyList());
            // LoadFamily runs only when CheckExistFamily returns 0. A failed load is mapped to -2.
            // A positive check result skips loading but still reaches the success message.
            if (result == 0 && !RvCommonFuncs.LoadFamily(DbDoc, SymbolMgr.LoadFamilyPaths, null)) result = -2;
            if (result < 0)
            {
                // The negative code from the check or the load is included in the error text.
                RvMessageBox.Error("インポート定義のファミリロードに失敗しました。戻り値\x5b" + result.ToString() + "\x5d");
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            RvMessageBox.Info("インポート定義より必要なファミリをロードしました。");

            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
