/*
 * Provides a point-extent tracker, a DirectShape-mode import class that caches the void family
 * symbol, and three Revit commands that act on picked beams. Each command runs the same way: pick
 * members with SelectPickBuzai, load the saved settings, show a dialog, save the chosen values,
 * then change the document in one Transaction. The two middle-beam commands give each beam its own
 * SubTransaction, so one failing beam does not undo the others. The stud command writes shared
 * parameters on every picked element in a single call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI;
using RvCommon;
using CreateSteelDetail;

namespace CreateSteelDetail
{
    #region 最大値最小値を記録するクラス

    /// <summary>
    /// Records the smallest and largest X and Y of the points passed to Update; Z is ignored, so
    /// the result is a plan-view bounding rectangle.
    /// </summary>
    class MinMax
    {
        /// <summary>
        /// The minimums start at Double.MaxValue and the maximums at Double.MinValue, so the first
        /// Update replaces all four. Until then MinX is greater than MaxnX, which shows that no
        /// point has been recorded.
        /// </summary>
        private double dMinX = Double.MaxValue;
        private double dMinY = Double.MaxValue;
        private double dMaxX = Double.MinValue;
        private double dMaxY = Double.MinValue;

        public double MinX
        {
            get { return dMinX; }
        }

        public double MinY
        {
            get { return dMinY; }
        }

        public double MaxnX
        {
            get { return dMaxX; }
        }

        public double MaxY
        {
            get { return dMaxY; }
        }

        /// <summary>
        /// Each axis is checked on its own, so the minimum X and minimum Y may come from different
        /// points. Example: after (1,5) and then (3,2), MinX=1, MinY=2, MaxnX=3, MaxY=5.
        /// </summary>
        public void Update(XYZ xyz)
        {
            if (dMinX > xyz.X) dMinX = xyz.X;
            if (dMinY > xyz.Y) dMinY = xyz.Y;

            if (dMaxX < xyz.X) dMaxX = xyz.X;
            if (dMaxY < xyz.Y) dMaxY = xyz.Y;

        }

    }
    #endregion

    /// <summary>
    /// Import variant that forces the base DirectShape mode and looks up the void family symbol
    /// only once per instance.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    internal class SteelImportDS : SteelImport
    {
        // ボイドのファミリシンボル
        private FamilySymbol VoidSymbol { get; set; }

        //------------------------------------------------------
        // コンストラクタ
        //------------------------------------------------------
        public SteelImportDS(SteelImport.enProcessMode procMode, bool bDirectShape = true)
               : base(procMode, bDirectShape)
        {
            // This is set to true whatever bDirectShape was passed to the base constructor.
            IsBaseDirectShapeMode = true;

            // ボイドのファミリシンボル
            VoidSymbol = null;
        }
        //------------------------------------------------------
        // ボイドのファミリシンボルを取得
        //------------------------------------------------------
        public override FamilySymbol GetVoidSymbol(bool bSubTrans)
        {
            // Once a lookup succeeds, later calls return the cached symbol and ignore bSubTrans. A
            // failed lookup leaves the field null, so the next call tries again.
            if (VoidSymbol != null) return VoidSymbol;

            // The void family definition comes from the SteelDefine singleton, and its Name is
            // used below as both the family name and the type name.
            SteelDefine.FamilyDefine famDef = SteelDefine.Instance.GetFamilyDefine(SteelDefine.FamilyKind.Void);
            if (famDef == null)
            {
                SteelCommandBase.LogTrace(true, "", "ボイドのファミリ定義を取得できませんでした。");
                return null;
            }

            // ボイドのファミリシンボルを取得
            if (bSubTrans)
            {
                VoidSymbol = SymbolMgr.GetFamilySymbolSubTrans(famDef.Name, famDef.Name);
            }
            else
            {
                VoidSymbol = SymbolMgr.GetFamilySymbol(famDef.Name, famDef.Name);
            }
            if (VoidSymbol == null)
            {
                // On this path VoidSymbol has just been set to null, so the cache stays empty.
                SteelCommandBase.LogTrace(true, "", "ボイドのファミリシンボル({0})を取得できませんでした。", famDef.Name);
                return null;
            }

            return VoidSymbol;
        }
    }

    /// <summary>
    /// Command that sets or clears the middle-beam flag on every picked beam, using the single
    /// value chosen in the dialog.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SteelInputMiddleBeamSetting : SteelCommandBase
    {
        public override Autodesk.Revit.UI.Result ExecuteMain(Autodesk.Revit.UI.ExternalCommandData cmdData,
                                                                ref string msg,
                                                                Autodesk.Revit.DB.ElementSet elems)
        {
            List<FamilyInstance> selBuzai = new List<FamilyInstance>();
            // A negative result from the pick step ends the command as Failed. An empty pick is
            // handled next as Cancelled.
            if (SelectPickBuzai(ref selBuzai, ObjectType.Element,
                                "部材用途を設定する梁を選択してください。") < 0)
            {
                return Autodesk.Revit.UI.Result.Failed;
            }

            if (selBuzai.Count <= 0)
            {
                RvMessageBox.Info("部材用途を設定する梁が選択されていません。\r\n処理を中止します。");
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            // 中間梁判断パラメータ値を取得
            bool pageExist;
            // The stored value is read only to compare it below; it does not set the dialog's
            // initial state here.
            string configMiddleBeam = SystemCommon.GetParamValue(
                                                            SteelSystemCommon.ParamKey.MIDDLE_PARAM, out pageExist);
            

            SteelGirderSetDlg girderDlg = new SteelGirderSetDlg(false);
            girderDlg.ShowDialog();
            SteelGirderSetDlg.ResultStatusValue result = girderDlg.ResultStatus;
            // Only the cancel and unknown statuses stop the command; any other status goes on to
            // apply the setting.
            if (result == SteelGirderSetDlg.ResultStatusValue.Result_CANCEL ||
                result == SteelGirderSetDlg.ResultStatusValue.Result_Unknown)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            bool isBuzaiUse = girderDlg.IsBuzaiUse;

            // 中間梁判断パラメータ値格納文字列
            string configMiddleBeamNew = isBuzaiUse ? "1" : "0";

            // パラメータ値格納文字列比較
            if (configMiddleBeamNew != configMiddleBeam)
            {
                // The setting is stored as "1" or "0" and written only when it differs from what
                // was read. Example: stored "0" with IsBuzaiUse true saves "1"; stored "1" with
                // IsBuzaiUse true saves nothing.
                SystemCommon.SaveParam(AssemblyPath, SteelSystemCommon.ParamKey.MIDDLE_PARAM, configMiddleBeamNew, true, SteelSystemCommon.SectionName.FamilySpec.ToString());
            }

            // トランザクション開始
            using (Transaction tx = new Transaction(DbDoc, RvCommon.RvCommonFuncs.MenuCmdSteelInputMiddleBeamSetting))
            {
                tx.Start();

                // 中間梁設定処理
                foreach (FamilyInstance fi in selBuzai)
                {
                    if (fi is FamilyInstance)
                    {
                        // 構造フレームを梁としてインスタンス化する
                        SteelGirder Girder = new SteelGirder(fi);
                        // Skips elements for which the SteelGirder wrapper holds no instance.
                        if (!Girder.IsInstanceNull())
                        {
                            // サブトランザクション
                            using (SubTransaction stx = new SubTransaction(DbDoc))
                            {
                                // Each beam gets its own SubTransaction. If SetMiddleBeam throws,
                                // only that beam is rolled back, and the outer transaction still
                                // commits the others.
                                stx.Start();
                                try
                                {
                                    Girder.SetMiddleBeam(isBuzaiUse);

                                    stx.Commit();
                                }
                                catch (System.Exception)
                                {
                                    // The exception is swallowed, so failed beams are not reported
                                    // to the user.
                                    stx.RollBack();
                                }
                            }
                        }
                    }
                }
                // The outer commit runs even if every sub-transaction rolled back.
                tx.Commit();
            }

            EndMessageDialog();

            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    /// <summary>
    /// Command that picks candidate beams automatically. It keeps beams whose end elevation reaches
    /// a threshold, can optionally exclude some bend angles, and then sets their middle-beam flag.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SteelInputMiddleBeamAutoSetting : SteelCommandBase
    {
        public override Autodesk.Revit.UI.Result ExecuteMain(Autodesk.Revit.UI.ExternalCommandData cmdData,
                                                                ref string msg,
                                                                Autodesk.Revit.DB.ElementSet elems)
        {
            // Both flags start as true so the pick accepts both member kinds. They are then
            // replaced by the saved values and then by the dialog's choices.
            bool isCheckGirder = true;
            bool isCheckBeam = true;

            // 対象部材取得
            bool isCalcTarget = false;
            List<FamilyInstance> selBuzai = new List<FamilyInstance>();
            // A negative result cancels without a message, and zero shows an error. Unlike the
            // manual command, a negative result here returns Cancelled, not Failed.
            int res = SelectPickBuzai(ref selBuzai, ObjectType.Element,
                                "中間梁を設定する梁を選択してください。", false, false, isCheckGirder, isCheckBeam);
            if (res <= 0)
            {
                if (res == 0)
                {
                    RvMessageBox.Error("設定可能な梁が選択されていません。\r\n処理を中止します。");
                }
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            // プロジェクトパラメータ情報取得
            bool isUse = false;
            double valAlwH = 0.00;
            // Mode 0 is the load step. It fills the refs with the saved threshold, checkbox
            // states, angle option and use option, which seed the dialog.
            SteelSystemCommon.Instance.ParamEditMiddleBeamIO(
                0, AssemblyPath, ref valAlwH, ref isCheckGirder, ref isCheckBeam, ref isCalcTarget, ref isUse);

            SteelMiddleBeamAutoDlg autoDlg = new SteelMiddleBeamAutoDlg(valAlwH, isCheckGirder, isCheckBeam, isCalcTarget, isUse);
            autoDlg.ShowDialog();
            SteelMiddleBeamAutoDlg.ResultStatusValue resWin = autoDlg.ResultStatus;

            if (resWin != SteelMiddleBeamAutoDlg.ResultStatusValue.Result_OK)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            isCheckGirder = autoDlg.IsCheckGirder;
            isCheckBeam = autoDlg.IsCheckBeam;

            // With neither member kind checked, no beam could qualify, so the command stops before
            // filtering.
            if (!isCheckGirder && !isCheckBeam)
            {
                EndMessageDialog("対象の梁にチェックが無いため終了します。");
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            // アルゴリズム対象部材リスト再取得
            List<FamilyInstance> selBuzai2 = GetExportTargetFamilyEx(selBuzai, false, false, isCheckGirder, isCheckBeam, false, false);

            // プロジェクトパラメータ値格納
            isCalcTarget = false;
            // Angle filtering is turned on only for the Angle90 option.
            if (autoDlg.AngleType == SteelMiddleBeamAutoDlg.AngleTypeValue.Angle90)
            {
                isCalcTarget = true;
            }

            isUse = false;
            if (autoDlg.UseType == SteelMiddleBeamAutoDlg.UseTypeValue.BuzaiUse)
            {
                isUse = true;
            }

            // プロジェクトパラメータ情報格納
            valAlwH = autoDlg.AlwHeight;
            // Mode 1 is the store step. It saves the dialog values before any beam is checked, so
            // they persist even if no beam qualifies below.
            SteelSystemCommon.Instance.ParamEditMiddleBeamIO(
                1, AssemblyPath, ref valAlwH, ref isCheckGirder, ref isCheckBeam, ref isCalcTarget, ref isUse);

            // Converts the threshold from millimetres to Revit's internal feet, for example 300 mm
            // to about 0.984 ft.
            double aHight = RvGeom.RvGeomFuncs.MmToFeet(autoDlg.AlwHeight); // FEETに変換

            // 対象梁
            List<FamilyInstance> middleBeamCandidate = new List<FamilyInstance>();
            foreach (FamilyInstance fi in selBuzai2)
            {
                // SteelGirderかつStrFraming
                SteelGirder Girder = new SteelGirder(fi);
                if (Girder.IsInstanceNull())
                {
                    continue;
                }

                // With angle filtering on, a beam is skipped when CompareDouble finds its
                // bend-direction angle equal to 0 or to π.
                if (isCalcTarget)
                {
                    double angle = Girder.GetStructuralBendDirAngle();
                    if (RvGeom.RvGeomFuncs.CompareDouble(angle, 0) == 0 || RvGeom.RvGeomFuncs.CompareDouble(angle, Math.PI) == 0) // この値は使用しない
                        continue;
                }

                // 両端の高さを取得し、設定した高さ以下の方向が指定する方向かの判定
                double[] addH = new double[2];
                // Reads the end elevations for end 0 and end 1 into addH.
                Girder.GetStructualBeamEndElevation(ref addH[0], 0);
                Girder.GetStructualBeamEndElevation(ref addH[1], 1);

                // 対象に追加
                if (RvGeom.RvGeomFuncs.CompareDouble(Math.Abs(addH[0]), aHight) < 0 && RvGeom.RvGeomFuncs.CompareDouble(Math.Abs(addH[1]), aHight) < 0)
                {
                    continue;
                }

                middleBeamCandidate.Add(fi);
            }

            // The dialog settings were already saved above, so they remain stored even when the
            // command ends here.
            if (middleBeamCandidate.Count <= 0)
            {
                EndMessageDialog("条件を満たす梁がありませんでした。処理を終了します。");
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            // トランザクション開始
            int cmGirderCount = 0;
            using (Transaction tx = new Transaction(DbDoc, RvCommon.RvCommonFuncs.MenuCmdSteelInputMiddleBeamAutoSetting))
            {
                tx.Start();

                // 中間梁設定処理
                foreach (FamilyInstance fi in middleBeamCandidate)
                {
                    // 構造フレームを梁としてインスタンス化する
                    SteelGirder Girder = new SteelGirder(fi);
                    if (!Girder.IsInstanceNull())
                    {
                        // サブトランザクション
                        using (SubTransaction stx = new SubTransaction(DbDoc))
                        {
                            stx.Start();
                            try
                            {
                                Girder.SetMiddleBeam(isUse);
                                stx.Commit();
                                // Counted only after a successful commit, so the final message
                                // reports beams actually changed.
                                cmGirderCount++;
                            }
                            catch (System.Exception)
                            {
                                stx.RollBack();
                            }
                        }
                    }
                }
                // Commits the beams whose sub-transactions succeeded; rolled-back beams are left
                // unchanged.
                tx.Commit();


            }

            string resultStr = "梁 (" + cmGirderCount + "本)を中間梁にしました。";
            EndMessageDialog(resultStr);

            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    /// <summary>
    /// 翼板スタッド設定
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SteelInputBeamStudSetting : SteelCommandBase
    {
        #region 処理本体
        /// <summary>
        /// Command that stores stud diameter, length, pitch and column count as shared parameters
        /// on the picked beams.
        /// </summary>
        public override Autodesk.Revit.UI.Result ExecuteMain(Autodesk.Revit.UI.ExternalCommandData cmdData,
                                                                ref string msg,
                                                                Autodesk.Revit.DB.ElementSet elems)
        {
            List<FamilyInstance> selBuzai = new List<FamilyInstance>();
            if (SelectPickBuzai(ref selBuzai, ObjectType.Element,
                                "スタッドを設定する梁を選択してください。") < 0)
            {
                return Autodesk.Revit.UI.Result.Failed;
            }

            if (selBuzai.Count <= 0)
            {
                RvMessageBox.Info("スタッドを設定する梁が選択されていません。\r\n処理を中止します。");
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            // スタッド設定画面
            double valD = 0.00;
            double valLen = 0.00;
            double valPit = 0.00;
            // These starting values are overwritten by the load call that follows.
            int valCol = 1;

            SteelGirderStudSetDlg pswDlg = null;
            // Mode 0 loads the saved stud values into the refs, and those values seed the dialog.
            SteelSystemCommon.Instance.ParamInputStudIO(0, AssemblyPath, ref valD, ref valLen, ref valPit, ref valCol);

            pswDlg = new SteelGirderStudSetDlg(new SteelGirderStudSetDlg.StudInfo(valD, valLen, valPit, valCol));
            pswDlg.ShowDialog();
            SteelGirderStudSetDlg.ResultStatusValue result = pswDlg.ResultStatus;
            if (result == SteelGirderStudSetDlg.ResultStatusValue.Result_CANCEL ||
                result == SteelGirderStudSetDlg.ResultStatusValue.Result_Unknown)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            SteelGirderStudSetDlg.StudInfo studInfo = pswDlg.ResultStudInfo;
            valD = studInfo.D;
            valLen = studInfo.Len;
            valPit = studInfo.Pit;
            valCol = studInfo.Col;
            // Mode 1 saves the dialog values before the model is touched, so they are kept even if
            // the parameter step fails.
            SteelSystemCommon.Instance.ParamInputStudIO(1, AssemblyPath, ref valD, ref valLen, ref valPit, ref valCol);

            // パラメータ中身取得
            double valueData;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // Diameter, length and pitch are converted from millimetres to feet and stored as
            // text. The column count is stored unconverted.
            valueData = RvGeom.RvGeomFuncs.MmToFeet(valD);
            parameters.Add(RvSharedParameter.ParameterKey.StudD.ToString(), valueData.ToString());

            valueData = RvGeom.RvGeomFuncs.MmToFeet(valLen);
            parameters.Add(RvSharedParameter.ParameterKey.StudLen.ToString(), valueData.ToString());

            valueData = RvGeom.RvGeomFuncs.MmToFeet(valPit);
            parameters.Add(RvSharedParameter.ParameterKey.StudPit.ToString(), valueData.ToString());

            parameters.Add(RvSharedParameter.ParameterKey.StudCol.ToString(), valCol.ToString());


            // トランザクション開始
            using (Transaction tx = new Transaction(DbDoc, RvCommon.RvCommonFuncs.MenuCmdSteelInputBeamStudSetting))
            {
                tx.Start();

                // 共有パラメータ処理
                if (RvSharedParameter.Instance.AddParameterFamilyInstance(selBuzai, parameters) != 0)
                {
                    // A nonzero result from AddParameterFamilyInstance rolls back the whole
                    // transaction, so no element is changed, and the command returns Failed
                    // without the end message.
                    tx.RollBack();
                    return Autodesk.Revit.UI.Result.Failed;
                }

                tx.Commit();
            }


            // 処理終了
            EndMessageDialog();

            return Autodesk.Revit.UI.Result.Succeeded;
        }
        #endregion
    }

}
