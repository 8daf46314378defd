/*
 * Moves a beam's vertical offset into its start and end level offsets without moving the beam. For
 * normal beams the vertical offset is the z-offset; for beams lying on their side it is the
 * y-offset. ExecuteMain asks for confirmation, stores the target beams in frameElems and runs
 * ConvertMain, which edits every beam inside one transaction. For each beam, IsRotateYoko picks
 * which offset is vertical and its sign. The offset is then read, zeroed and added to each end's
 * elevation. Ids of changed beams collect in colorChangeIds, which ChangeColorElement colors in
 * the active view and counts. nPropMode, set to 0 here, changes how IsRotateYoko signs normal
 * beams.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using RvCommon;
using RvGeom;

namespace CreateSteelDetail
{
    /// <summary>
    /// 梁のｚオフセット値(横梁はｙオフセット値)を始端/終端レベルオフセットに変換する。
    /// 部材の位置は変わらない。YOffsetConvertElementMoveの基底クラス
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class ZOffsetConvertLevelOffset : SteelCommandBase
    {
        /// <summary>
        /// 変換情報
        /// </summary>
        public class OffsetCovertInfo
        {
            public ElementId elemId;                    //!< 要素ID
            public int nYoko;                           //!< 横梁指定(IsRotateYokoの戻り値)
            /// <summary>
            /// Multiplier applied to the offsets before they are added to the level offsets, as
            /// chosen through IsRotateYoko.
            /// </summary>
            public int nMinus;                          //!< 符号(1か-1)
            public double dStartOfs;                    //!< 始端オフセット値(符号付き)
            public double dEndOfs;                      //!< 終端オフセット値(符号付き)
            public YZJustificationOption yzOpt;         //!< Y/Z軸方向配置

            public OffsetCovertInfo(ElementId id, int yoko, int minus, double startOfs, double endOfs, YZJustificationOption opt)
            {
                elemId = id;
                nYoko = yoko;
                nMinus = minus;
                dStartOfs = startOfs;
                dEndOfs = endOfs;
                yzOpt = opt;
            }
        }

        /// <summary>変換モード(0:ｚオフセット→レベルオフセット 1:ｙオフセット→要素移動)</summary>
        protected int nPropMode = 0;
        /// <summary>処理対象の梁</summary>
        protected List<FamilyInstance> frameElems = new List<FamilyInstance>();
        /// <summary>変換した部材(確認色を付ける)</summary>
        protected List<ElementId> colorChangeIds = new List<ElementId>();

        // Execute
        public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // Set to z-offset mode before IsRotateYoko runs, because in mode 0 it flips the sign
            // for normal beams whose local z points down.
            nPropMode = 0;
            // A return of 0 from YesNo counts as No and ends the command before anything is
            // collected or changed.
            if (RvMessageBox.YesNo("梁 ｚオフセット値 ⇒ レベルオフセットに変換しますか？", true, null) == 0)
            {
                return Result.Cancelled;
            }
            // The beams go into the field frameElems because ConvertMain iterates that field
            // rather than taking them as an argument.
            frameElems = GetExportTargetFamily(false, true, false, false, 0);
            if (frameElems.Count <= 0)
            {
                RvMessageBox.Info("処理対象となる部材が取得できませんでした。\r\n処理を終了します。");
                return Result.Cancelled;
            }
            int nCnt = 0;
            // Messages are shown only when ConvertMain succeeds; if it fails, its transaction has
            // been rolled back and nothing is reported.
            if (ConvertMain(ref nCnt) == Result.Succeeded)
            {
                if (nCnt <= 0)
                {
                    RvMessageBox.Info("パラメータ[始端/終端 ｚオフセット値]を使用している\r\n部材はありませんでした。\r\n\r\n処理を終了します。");
                }
                else
                {
                    RvMessageBox.Info(string.Format("[始端/終端 ｚオフセット値] ⇒ レベルオフセットへの\r\n変換が終了しました。変更部材数：{0}", nCnt));
                }
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// [ｚオフセット値をレベルオフセットに変換する]
        /// </summary>
        /// <param name="nCnt">[int] 変換した部材数（引数で参照設定する）</param>
        /// <returns>[Result] 処理結果</returns>
        private Result ConvertMain(ref int nCnt)
        {
            // Cleared so that ids from an earlier run on the same command object are neither
            // recolored nor counted again.
            colorChangeIds.Clear();
            nCnt = 0;
            using (Transaction trans = new Transaction(DbDoc, RvCommonFuncs.MenuCmdZOffsetConvertLevelOffset))
            {
                // All parameter edits and the color overrides share this one transaction, so an
                // exception on any beam rolls back every beam, not just the failing one.
                trans.Start();
                try
                {
                    foreach (FamilyInstance inst in frameElems)
                    {
                        RvSteel.RvSteel steel = new RvSteel.RvSteel(inst);
                        int nMinus = 1;
                        // 鉛直方向のオフセットは通常梁がｚ、横梁がｙ
                        int nYoko = IsRotateYoko(ref nMinus, steel);
                        double[] dOfs = new double[2];
                        // With Individual justification the start and end carry separate offsets;
                        // otherwise one shared offset is copied to both ends.
                        if (steel.GetParamYZJustification() == YZJustificationOption.Individual)
                        {
                            dOfs[0] = (nYoko == 0) ? steel.GetParamStartZOffset() : steel.GetParamStartYOffset();
                            dOfs[1] = (nYoko == 0) ? steel.GetParamEndZOffset() : steel.GetParamEndYOffset();
                            // The offset is cleared before the zero test below, so a beam whose
                            // offsets are already zero just gets zero written back.
                            if (nYoko == 0) { steel.SetParamStartZOffset(0.0); steel.SetParamEndZOffset(0.0); }
                            else { steel.SetParamStartYOffset(0.0); steel.SetParamEndYOffset(0.0); }
                        }
                        else
                        {
                            dOfs[0] = dOfs[1] = (nYoko == 0) ? steel.GetParamZOffset() : steel.GetParamYOffset();
                            if (nYoko == 0) steel.SetParamZOffset(0.0);
                            else steel.SetParamYOffset(0.0);
                        }
                        // Beams with no offset at either end are skipped, so they are neither
                        // colored nor counted.
                        if (RvGeomFuncs.IsZero(dOfs[0]) && RvGeomFuncs.IsZero(dOfs[1]))
                        {
                            continue;
                        }
                        // 始端/終端レベルオフセット(mm)にオフセットの鉛直成分を加える
                        for (int se = 0; se < 2; se++)
                        {
                            double dLevelOfs = 0.0;
                            steel.GetStructualBeamEndElevation(ref dLevelOfs, se);
                            steel.SetStructualBeamEndElevation(RvGeomFuncs.FeetToMm(dLevelOfs + dOfs[se] * nMinus), se);
                        }
                        colorChangeIds.Add(inst.Id);
                    }
                    // The count is the number of collected ids even when the active view cannot be
                    // colored, because ChangeColorElement returns the list size on both paths.
                    nCnt = ChangeColorElement(true);
                    trans.Commit();
                }
                catch
                {
                    // Rolling back discards the offset changes already made to earlier beams in
                    // the loop, and Failed tells ExecuteMain to skip its messages.
                    trans.RollBack();
                    return Result.Failed;
                }
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// [梁が横向きかどうか]
        /// </summary>
        /// <param name="nMinus">[int] オフセットを鉛直(ｙ→要素移動は断面のｙ)方向に向ける符号 1か-1（引数で参照設定する）</param>
        /// <param name="steel">[RvSteel.RvSteel] RvSteelクラスのオブジェクト</param>
        /// <returns>[int] 0:通常梁, 1:横梁配置(断面のｙ軸は下を向く), 2:横梁配置(断面のｙ軸は上を向く)</returns>
        protected int IsRotateYoko(ref int nMinus, RvSteel.RvSteel steel)
        {
            Transform transform = steel.GetTransform();
            // The local axis with the larger vertical component is taken as the section's up
            // direction. On a tie, the beam counts as a normal beam.
            if (Math.Abs(transform.BasisZ.Z) >= Math.Abs(transform.BasisY.Z))
            {
                // ｙ→要素移動は断面のｙ方向へそのまま移すため符号を変えない
                nMinus = (nPropMode == 0 && transform.BasisZ.Z < 0.0) ? -1 : 1;
                return 0;
            }
            // Example: a beam on its side whose section y-axis points straight down has BasisZ.Z =
            // 0 and BasisY.Z = -1, so nMinus is -1 and the result is 1. With the y-axis pointing
            // up, the results are 1 and 2.
            nMinus = (transform.BasisY.Z < 0.0) ? -1 : 1;
            return (nMinus < 0) ? 1 : 2;
        }

        /// <summary>
        /// [変換した部材にアクティブビューで確認色を付ける／解除する]（トランザクション内で呼ぶ）
        /// </summary>
        /// <param name="bColor">[bool] true:色を付ける false:解除する</param>
        /// <returns>[int] 処理した部材数</returns>
        protected int ChangeColorElement(bool bColor)
        {
            View view = DbDoc.ActiveView;
            // Views that refuse overrides are left uncolored, but the count is still returned so
            // callers report the same number of changed beams.
            if (RvCommonFuncs.CheckViewForChangeColor(view) != 0)
            {
                return colorChangeIds.Count;
            }
            // True paints the elements cyan; false passes null, which SetFamilyColor treats as
            // clearing the element's overrides in this view.
            Color color = bColor ? new Color(0, 255, 255) : null;
            // Asks for the first solid drafting fill; if none exists, the id is InvalidElementId
            // and only the line color is overridden.
            ElementId fillId = RvCommonFuncs.GetFillPatternId(DbDoc);
            foreach (ElementId id in colorChangeIds)
            {
                RvCommonFuncs.SetFamilyColor(view, id, color, fillId);
            }
            return colorChangeIds.Count;
        }
    }
}
