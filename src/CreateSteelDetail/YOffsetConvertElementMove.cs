/*
 * Turns the Y offset parameters of beams into real movement of their location lines, using the Z
 * offset instead for beams that IsRotateYoko reports as sideways. After a confirmation,
 * ExecuteMain collects frame elements into the inherited frameElems and calls MoveMain. MoveMain
 * first scans every element with IsParamYZOffset and keeps the signed nonzero offsets in
 * OffsetCovertInfo records. It then reopens each element inside one transaction and sub
 * transaction, zeroes the offset parameters it read and shifts both endpoints by the offset turned
 * into the element's orientation. Moved ids gather in the inherited colorChangeIds, and
 * ChangeColorElement supplies the reported count. A progress bar allows cancelling, which rolls
 * everything back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using RvSteel;
using RvGeom;
using RvCommon;
using CreateSteelDetail.Properties;

namespace CreateSteelDetail
{
    [Transaction(TransactionMode.Manual)]
    class YOffsetConvertElementMove : ZOffsetConvertLevelOffset
    {
        // Execute
        public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            nPropMode = 1;
            // A zero answer from the yes/no box cancels before any element is collected.
            if (RvMessageBox.YesNo("梁 ｙオフセット移動 ⇒ 要素移動に変換しますか？", true, null) == 0)
            {
                return Result.Cancelled;
            }
            frameElems = GetExportTargetFamily(false, true, false, false, 0);
            if (frameElems.Count <= 0)
            {
                RvMessageBox.Info("処理対象となる部材が取得できませんでした。\r\n処理を終了します。");
                return Result.Cancelled;
            }
            int nMoveCnt = 0;
            // Messages appear only when MoveMain reports success; a count of zero covers both an
            // empty scan and a run where nothing was moved.
            if (MoveMain(ref nMoveCnt) == Result.Succeeded)
            {
                if (nMoveCnt <= 0)
                {
                    RvMessageBox.Info("パラメータ[始端/終端 ｙオフセット値]を使用している\r\n部材はありませんでした。\r\n\r\n処理を終了します。");
                }
                else
                {
                    // 大丈夫だったら
                    RvMessageBox.Info(string.Format("[始端/終端 ｙオフセット値] ⇒ 要素移動への\r\n変換が終了しました。変更部材数：{0}", nMoveCnt));
                }
            }
            return Result.Succeeded;
        }
        #region [Y/Z オフセット値を要素移動に変換する]
        /// <summary>
        /// [Y/Z オフセット値を要素移動に変換する]
        /// </summary>
        /// <param name="nMoveCnt">[int] 要素移動に変換した部材数（引数で参照設定する）</param>
        /// <returns>[Result] 処理結果</returns>
        public Result MoveMain(ref int nMoveCnt)
        {
            // Clearing first keeps ids from an earlier run out of this run's coloring and count.
            colorChangeIds.Clear();

            nMoveCnt = 0;

            // The first pass only reads parameters, outside any transaction, so elements without a
            // nonzero offset never enter the transaction at all.
            List<OffsetCovertInfo> covertInfoList = new List<OffsetCovertInfo>();
            foreach (FamilyInstance inst in frameElems)
            {
                RvSteel.RvSteel steel = new RvSteel.RvSteel(inst);
                if (steel != null)
                {
                    int nYoko = 0;
                    int nMinus = 1;
                    // IsRotateYoko fills nMinus and returns the sideways kind; for kind 1 the sign
                    // is flipped again, so the offsets stored below already carry the final
                    // direction.
                    nYoko = IsRotateYoko(ref nMinus, steel);		// 梁が横向きかどうか 
                    if (nYoko == 1) nMinus = -nMinus;
                    double dStartOfs = 0.0;
                    double dEndOfs = 0.0;
                    YZJustificationOption yzOpt = YZJustificationOption.Individual;
                    if (IsParamYZOffset(ref yzOpt, ref dStartOfs, ref dEndOfs, steel, nYoko, nMinus))
                    {
                        OffsetCovertInfo covertInfo = new OffsetCovertInfo(inst.Id, nYoko, nMinus, dStartOfs, dEndOfs, yzOpt);
                        covertInfoList.Add(covertInfo);
                    }
                }
            }
            // Nothing to convert is still a success, with nMoveCnt left at 0.
            if (covertInfoList.Count <= 0) return Result.Succeeded;

            RvTreadProgressBar thread = new RvTreadProgressBar();
            if (thread != null)
            {
                thread.SetInfo("ｙオフセット → 要素移動変換", "変換処理開始...", 0, covertInfoList.Count, 0, true);
                RvWindowHandle revitWindow = RvCommonFuncs.GetRevitWindowHandle();
                thread.Show(revitWindow);
                thread.Message = string.Format("変換情報取得中 ･･･ (0／{0})", covertInfoList.Count);
                thread.SetRange(0, covertInfoList.Count(), 0);
                thread.StartDummySubProgress();
            }
            using (Transaction trans = new Transaction(DbDoc, RvCommonFuncs.MenuCmdYOffsetConvertMove))
            {
                trans.Start();
                RvCommonFuncs.CreateTransactionWarningSwallower(trans, 3, null, null);
                try
                {
                    using (SubTransaction subTrans = new SubTransaction(DbDoc))
                    {
                        subTrans.Start();

                        // Cancelling is checked before each element; it closes the progress bar
                        // and rolls back both the sub transaction and the transaction, so no
                        // change from earlier iterations survives.
                        for (int i = 0; i < covertInfoList.Count; i++)
                        {
                            if (thread != null)
                            {
                                if (thread.Canceled)
                                {
                                    thread.StopDummySubProgress();
                                    thread.Close();
                                    subTrans.RollBack();
                                    trans.RollBack();
                                    return Result.Cancelled;
                                }
                                // The index shown is the count of elements already handled, before
                                // Step advances the bar.
                                thread.Message = string.Format("変換中 ･･･ ({0}／{1})", i, covertInfoList.Count);
                                thread.Step();
                            }
                            OffsetCovertInfo covertInfo = covertInfoList[i];
                            // Elements are looked up again by id; an id that no longer resolves to
                            // a FamilyInstance is skipped without counting.
                            FamilyInstance inst = DbDoc.GetElement(covertInfo.elemId) as FamilyInstance;
                            if (inst != null)
                            {
                                RvSteel.RvSteel steel = new RvSteel.RvSteel(inst);
                                if (steel != null)
                                {
                                    // The parameters zeroed here follow the same yzOpt and nYoko
                                    // branches that IsParamYZOffset read, so the offset is moved
                                    // from the parameter into the geometry rather than applied
                                    // twice.
                                    if (covertInfo.yzOpt == YZJustificationOption.Individual)
                                    {
                                        if (covertInfo.nYoko != 0)
                                        {
                                            steel.SetParamStartZOffset(0.0);
                                            steel.SetParamEndZOffset(0.0);
                                        }
                                        else
                                        {
                                            steel.SetParamStartYOffset(0.0);
                                            steel.SetParamEndYOffset(0.0);
                                        }
                                    }
                                    else
                                    {
                                        if (covertInfo.nYoko != 0)
                                        {
                                            steel.SetParamZOffset(0.0);
                                        }
                                        else
                                        {
                                            steel.SetParamYOffset(0.0);
                                        }
                                    }
                                    // With the origin cleared, OfPoint applies only the basis of
                                    // the transform, turning a local offset into a world
                                    // displacement vector that is added to each endpoint.
                                    Transform transform = steel.GetTransform();
                                    transform.Origin = XYZ.Zero;
                                    LocationCurve locCurve = steel.FamilyInstance.Location as LocationCurve;
                                    XYZ pt1 = locCurve.Curve.GetEndPoint(0);
                                    XYZ pt2 = locCurve.Curve.GetEndPoint(1);
                                    // When the endpoints coincide within AlwPnt, no line is
                                    // rebuilt and the id is not recorded.
                                    if (!RvGeomFuncs.IsEqualXYZ(pt1, pt2, RvGeomFuncs.AlwPnt))
                                    {
                                        XYZ newPt1 = null;
                                        XYZ newPt2 = null;
                                        if (covertInfo.nYoko == 0)
                                        {
                                            // Example: with an identity basis and offsets of 50 at
                                            // the start and 20 at the end, pt1 moves by (0, 50, 0)
                                            // and pt2 by (0, 20, 0), so the line can end up
                                            // slanted.
                                            newPt1 = pt1 + transform.OfPoint(new XYZ(0.0, covertInfo.dStartOfs, 0.0));
                                            newPt2 = pt2 + transform.OfPoint(new XYZ(0.0, covertInfo.dEndOfs, 0.0));
                                        }
                                        else
                                        {
                                            newPt1 = pt1 + transform.OfPoint(new XYZ(0.0, 0.0, covertInfo.dStartOfs));
                                            newPt2 = pt2 + transform.OfPoint(new XYZ(0.0, 0.0, covertInfo.dEndOfs));
                                        }

                                        // Replacing the location curve is what actually moves the
                                        // element; the id is then recorded for coloring and
                                        // counting.
                                        Line line = Line.CreateBound(newPt1, newPt2);
                                        locCurve.Curve = line;
                                        colorChangeIds.Add(covertInfo.elemId);
                                        if (thread != null)
                                        {
                                            // From the first moved element onward, the cancel
                                            // button is hidden and the message switches to the
                                            // regenerate text.
                                            thread.HideCancelButton();
                                            thread.Message = Resources.COM_REGENERATE_MSG;
                                        }
                                    }
                                }
                            }
                        }
                        subTrans.Commit();
                    }
                    // The count comes from ChangeColorElement's return value, computed inside the
                    // transaction before the outer commit.
                    nMoveCnt = ChangeColorElement(true);
                    trans.Commit();
                }
                catch
                {
                    if (thread != null)
                    {
                        thread.StopDummySubProgress();
                        thread.Close();
                    }
                    trans.RollBack();
                    return Result.Failed;
                }
            }
            if (thread != null)
            {
                thread.StopDummySubProgress();
                thread.Close();
            }

            return Result.Succeeded;
        }
        /// <summary>
        /// [Y/Z オフセットを取得する（パラメータ）]
        /// </summary>
        /// <param name="yzOpt">[YZJustificationOption] 計算書き出し方法　0:グループ, 1:個別</param>
        /// <param name="dStartOfs">[double] 始端オフセット値（引数で参照設定する）</param>
        /// <param name="dEndOfs">[double] 終端オフセット値（引数で参照設定する）</param>
        /// <param name="steel">[RvSteel.RvSteel] RvSteelクラスのオブジェクト</param>
        /// <param name="nYoko">[int] 横梁指定（0:通常梁, 1:横梁配置(X軸は上を向く), 2:横梁配置(y軸は上を向く)）</param>
        /// <param name="nMinus">[int] 呼び出し元により符号を反転させる１か－１</param>
        /// <returns>[bool] true:設定あり false:設定なし.または値が0</returns>
        private bool IsParamYZOffset(ref YZJustificationOption yzOpt,
                                     ref double dStartOfs,
                                     ref double dEndOfs,
                                     RvSteel.RvSteel steel,
                                     int nYoko,
                                     int nMinus)
        {
            // Outputs are reset first, so every return path leaves defined values.
            dStartOfs = 0.0;
            dEndOfs = 0.0;
            // For Individual justification, the start and end values are read separately.
            // Otherwise the single shared value is copied to both, e.g. a shared Y offset of 30
            // with nMinus -1 gives -30 at both ends.
            yzOpt = steel.GetParamYZJustification();
            if (yzOpt == YZJustificationOption.Individual)
            {
                if (nYoko == 0)
                {
                    dStartOfs = steel.GetParamStartYOffset() * nMinus;
                    dEndOfs = steel.GetParamEndYOffset() * nMinus;
                }
                else
                {
                    dStartOfs = steel.GetParamStartZOffset() * nMinus;
                    dEndOfs = steel.GetParamEndZOffset() * nMinus;
                }
            }
            else
            {
                if (nYoko == 0)
                {
                    dStartOfs = dEndOfs = steel.GetParamYOffset() * nMinus;
                }
                else
                {
                    dStartOfs = dEndOfs = steel.GetParamZOffset() * nMinus;
                }
            }
            // An element is skipped only when both ends are zero per RvGeomFuncs.IsZero; one
            // nonzero end is enough to convert it.
            if (RvGeomFuncs.IsZero(dStartOfs) && RvGeomFuncs.IsZero(dEndOfs))
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
