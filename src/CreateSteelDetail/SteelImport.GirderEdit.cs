/*
 * Applies imported member data to Revit steel families: column top-slope, panel-zone and
 * base-plate edits, plus a three-pass edit of girder and beam ends. EditGirders collects each
 * girder and beam that has a matching SteelGirder and builds one EditInfo per member. The EditInfo
 * holds end points in feet, reversal state, web projection, taper difference, flange angle and cut
 * vectors. It then runs three passes in a fixed order through EditGirdersMain: clear end
 * parameters, set cutbacks, write end parameters. Each pass commits its own Transaction before the
 * next starts, and each member's change sits in a SubTransaction inside it. Elements the failure
 * handler reports are skipped on one rerun of that pass only.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using CalStbCLI;
using String = System.String;


namespace CreateSteelDetail
{
    /// <summary>  
    /// Stbデータを読込む
    /// </summary>
    partial class SteelImport : SteelCommandBase, IDisposable
    {
        #region 柱脚編集
        #region 柱伴う緩勾配編集

        /// <summary>
        /// 柱伴う緩勾配編集(柱)
        /// </summary>
        /// <param name="steelColm">鉄骨柱</param>
        /// <param name="editInfo">編集情報</param>
        /// <returns>true:正常終了 false:対象柱にエラー発生</returns>
        private bool EditColumnEdgeSlope(SteelColm steelColm, EditInfo editInfo)
        {
            // Only end index 1 is checked. When it is not flagged for editing, the column is left
            // alone and this still counts as success.
            if (!this.IsBuzaiEdit(steelColm.FamilyInstance.Id, 1))
                return true;

            //緩勾配モデルありの場合は編集対象外とする。
            if (steelColm.GetParamAttached(1) == 1)
                return true;

            #region 親トランザクション
            // The SubTransaction nests inside the caller's open Transaction. One column's slope
            // change can then be rolled back without aborting the whole pass.
            SubTransaction subTrans = null;
            using (subTrans = new SubTransaction(this.DbDoc))
            {
                if (subTrans != null)
                    subTrans.Start();

                try
                {
                    // Each slope value is applied only when its extended property was supplied. If
                    // the height is set but the width then fails, the rollback undoes both.
                    if (editInfo.stbExtPropColmTopSlopeH != null)
                    {
                        if (!steelColm.SetTopSlopeH(editInfo.stbExtPropColmTopSlopeH.GetDoubleValue()))
                        {
                            if (subTrans != null)
                                subTrans.RollBack();
                            // This and the width failure below are the only false results. An
                            // exception is logged and rolled back but still falls through to the
                            // final return true.
                            return false;
                        }
                    }
                    if (editInfo.stbExtPropColmTopSlopeW != null)
                    {
                        if (!steelColm.SetTopSlopeW(editInfo.stbExtPropColmTopSlopeW.GetDoubleValue()))
                        {
                            if (subTrans != null)
                                subTrans.RollBack();
                            return false;
                        }
                    }
                    if (subTrans != null)
                        subTrans.Commit();

                    // This is reached only after every supplied setter succeeded and the commit
                    // ran. Element 1 of AnalyticalFlag is set to 1 when either slope property was
                    // present.
                    if (editInfo.stbExtPropColmTopSlopeH != null || editInfo.stbExtPropColmTopSlopeW != null)
                    {
                        editInfo.AnalyticalFlag[1] = 1;
                    }
                }
                catch (System.Exception ex)
                {
                    SteelCommandBase.LogTraceDebug(SteelLogOut.HeaderEditColumn, ex.Message);
                    if (subTrans != null)
                        subTrans.RollBack();
                }
            }
            #endregion

            return true;
        }
        #endregion

        #region 柱脚鉄骨柱パネルゾーン
        /// <summary>
        /// パネルゾーン設定(柱脚のみ対応)
        /// </summary>
        private bool EditColumnPanelZone(SteelColm steelColm, EditInfo editInfo)
        {
            // The panel zone is written only when nPzFlg is 1, and the column above (steelColmUp)
            // is passed along. Any other flag value is a silent no-op that still returns true.
            if (editInfo.nPzFlg == 1)
                this.SetColumnPanelzoneInfo(editInfo.stbColm, steelColm, editInfo.steelColmUp);

            return true;
        }
        #endregion

        #region 柱脚鉄骨柱ベースプレート
        /// <summary>
        /// ベースプレート　設定(柱脚)
        /// </summary>
        private bool EditColumnBasePlate(SteelColm steelColm, EditInfo editInfo)
        {
            // bSecRC stays false here and is passed unchanged to both base plate slots.
            bool bSecRC = false;
            // Base plate slots 0 and 1 are handled in turn. EditColumnBasePLDel reports through
            // out parameters the family symbol info, bolt layout method and a vector, and returns
            // the delete flag. CreateBaseBoltInfo consumes all of these, and neither result
            // affects the true return.
            for (int nBaseNo = 0; nBaseNo < 2; nBaseNo++)
            {
                SteelColmBase.FamilySymbolInfo fmlInfo = null;
                int nBoltLayoutMethod = 0;
                XYZ vec = null;
                bool isDel = this.EditColumnBasePLDel(out fmlInfo, out nBoltLayoutMethod, out vec, editInfo.stbColm, editInfo.stbSecColmS, steelColm, nBaseNo, bSecRC);
                this.CreateBaseBoltInfo(bSecRC, isDel, nBoltLayoutMethod, nBaseNo, fmlInfo, steelColm.FamilyInstance.Id, vec);
            }

            return true;
        }
        #endregion
        #endregion

        #region 梁編集
        /// <summary>
        /// 梁の端部情報クリア、カットバック設定、端部情報設定を順に行う。
        /// </summary>
        /// <param name="prgBar">進捗バー</param>
        /// <returns>true:正常終了 false:エラー発生</returns>
        private bool EditGirders(RvCommon.RvTreadProgressBar prgBar, int nEndPos)
        {
            bool isSuccess = true;

            // When girder creation is not enabled, nothing is edited and the method reports
            // success.
            if (!this.EditCreateFlagMgr.Get((int)SteelDefine.InitCreateFlgMgr.Girder))
                return true;

            List<SteelGirder> lsSteelGirder = new List<SteelGirder>();
            List<EditInfo> lsEditInfo = new List<EditInfo>();

            // A count of zero returns before the progress message or any transaction is touched.
            int nCount = this.EditGirdersGetInfo(lsSteelGirder, lsEditInfo);
            if (nCount == 0)
                return true;

            string sFuncName = Properties.Resources.IMP_PROG_EDIT_GIRDER;
            prgBar.Message = sFuncName;

            string sLogOut = SteelLogOut.HeaderEditBeam;
            LogTraceDateAndMemory(false, sLogOut, "【梁編集開始】({0}本)", nCount);

            // A GirderEdgeBase of 0 means the web is the reference, and any other value means the
            // flange. The same setting picks the extended-property key in
            // EditGirdersCreateEditInfo.
            string sEdgeBase = SteelDefine.Instance.Common.GirderEdgeBase == 0 ? "ウェブ" : "フランジ(RUG)";
            LogTrace(false, sLogOut, "梁端部は{0}を基準とします", sEdgeBase);

            #region 全梁始終端ウェブから取得した始終端点ウェブ芯情報を元に
            // One skip set is shared by the three passes. It is emptied before the second and
            // third passes, so an element skipped in one pass is retried normally in the next.
            HashSet<ElementId> skipElementIds = new HashSet<ElementId>();

            #region 梁カットバック、始終端フランジ情報クリア
            isSuccess = this.EditGirdersMain(prgBar, lsSteelGirder, lsEditInfo, skipElementIds, this.EditGirderClearParameter, "端部情報クリア");
            // EditGirdersMain returns true when cancelled, so cancelling during any pass yields
            // true here.
            if (prgBar.Canceled)
                return isSuccess;
            #endregion

            #region 梁変換ハンチ、カットバック情報更新
            skipElementIds.Clear();
            isSuccess = this.EditGirdersMain(prgBar, lsSteelGirder, lsEditInfo, skipElementIds, this.EditGirderCutback, "カットバック設定");
            if (prgBar.Canceled)
                return isSuccess;
            #endregion

            #region 梁始終端フランジ情報更新
            skipElementIds.Clear();
            // isSuccess is overwritten by every pass, so the value returned reflects the last pass
            // that ran.
            isSuccess = this.EditGirdersMain(prgBar, lsSteelGirder, lsEditInfo, skipElementIds, this.EditGirderEdge, "端部情報設定");
            if (prgBar.Canceled)
                return isSuccess;
            #endregion
            #endregion

            return isSuccess;
        }
        /// <summary>
        /// Girders are added first and beams after. Both lists grow together, so index i of
        /// steelGirders always pairs with index i of editInfos. A null EditInfo is still appended
        /// and counted; EditGirdersMain skips it.
        /// </summary>
        private int EditGirdersGetInfo(IList<SteelGirder> steelGirders, IList<EditInfo> editInfos)
        {
            foreach (var stbGirder in m_stbModel.GetMembers().GetGirders().GetGirders())
            {
                SteelGirder steelGirder = GetSteelGirder(stbGirder);
                if (steelGirder != null)
                {
                    EditInfo editInfo = this.EditGirdersCreateEditInfo(SteelDefine.ModelType.Girder, stbGirder, steelGirder);
                    steelGirders.Add(steelGirder);
                    editInfos.Add(editInfo);
                }
            }

            foreach (var stbBeam in m_stbModel.GetMembers().GetBeams().GetBeams())
            {
                SteelGirder steelGirder = GetSteelGirder(stbBeam);
                if (steelGirder != null)
                {
                    EditInfo editInfo = this.EditGirdersCreateEditInfo(SteelDefine.ModelType.Beam, stbBeam, steelGirder);
                    steelGirders.Add(steelGirder);
                    editInfos.Add(editInfo);
                }
            }

            return steelGirders.Count;
        }
        /// <summary>
        /// Produces the per-member edit data, or null when either node ID is missing. End points
        /// come from node plus offset, or from an extended edge point when one exists. Per-end web
        /// projection, taper difference, flange angle and cut direction are read from extended
        /// properties and swapped between ends when the Revit member runs opposite to the nodes.
        /// </summary>
        public EditInfo EditGirdersCreateEditInfo(SteelDefine.ModelType type, CCalStbGirderCLI stbGirder, SteelGirder steelGirder)
        {
            EditInfo editInfo = new EditInfo();
            editInfo.nType      = type;

            editInfo.nIdNode[0] = stbGirder.GetIdNodeStart();
            editInfo.nIdNode[1] = stbGirder.GetIdNodeEnd();

            // Node IDs below 1 count as a failed lookup. The member keeps its slot in the lists
            // but gets no edits.
            if (editInfo.nIdNode[0] < 1 || editInfo.nIdNode[1] < 1)
            {
                LogTrace(true, SteelLogOut.HeaderEditBeam,
                         "CST-ID[{0}]の始端・終端節点ID取得に失敗しました。([0]={1} [1]={2})",
                         stbGirder.GetId(), editInfo.nIdNode[0], editInfo.nIdNode[1]);
                return null;
            }

            editInfo.offset[0] = RvGeom.RvGeomFuncs.GetCheckXYZ(stbGirder.GetOffsetStartX(), stbGirder.GetOffsetStartY(), stbGirder.GetOffsetStartZ());
            editInfo.offset[1] = RvGeom.RvGeomFuncs.GetCheckXYZ(stbGirder.GetOffsetEndX(), stbGirder.GetOffsetEndY(), stbGirder.GetOffsetEndZ());

            for (int nStartEnd = 0; nStartEnd < 2; nStartEnd++)
            {
                // Worked example: a node at (1000, 0, 3000) mm with an offset of (0, 0, -150)
                // gives sePntMM (1000, 0, 2850) mm, which is then converted to feet.
                editInfo.seNodeMM[nStartEnd] = GetStbNodePoint(editInfo.nIdNode[nStartEnd]);

                editInfo.sePntMM[nStartEnd] = RvGeom.RvGeomFuncs.GetXYZ(editInfo.seNodeMM[nStartEnd].X + editInfo.offset[nStartEnd].X,
                                                                        editInfo.seNodeMM[nStartEnd].Y + editInfo.offset[nStartEnd].Y, 
                                                                        editInfo.seNodeMM[nStartEnd].Z + editInfo.offset[nStartEnd].Z);
            }
            editInfo.sePnt = RvGeom.RvGeomFuncs.MmToFeet(editInfo.sePntMM);

            #region 始終端節点変更確認

            for (int nStartEnd = 0; nStartEnd < 2; nStartEnd++)
            {
                #region 端部調整パラメータの基準に応じた端部点を拡張データから取得

                string sEdgeKey = string.Format(SteelDefine.Instance.Common.GirderEdgeBase == 1 ? SteelCommonConst.ExtPropertyKey.FLN_EDGE : SteelCommonConst.ExtPropertyKey.WEB_EDGE, SteelCommonConst.ExtPropertyKey.START_END[nStartEnd]);

                //拡張データ登録ありの場合上書き
                XYZ stbEdgePnt = GetExtPropPoint(stbGirder, sEdgeKey);

                // The extended point is used only when it exists and passes IsCheckXYZ. It
                // replaces just that end, and it is converted from mm to feet like the computed
                // points.
                if (stbEdgePnt != null && RvGeom.RvGeomFuncs.IsCheckXYZ(stbEdgePnt))
                {
                    editInfo.sePnt[nStartEnd] = RvGeom.RvGeomFuncs.MmToFeet(stbEdgePnt);
                }

                #endregion
            }
            #endregion

            // The analytical end points are read in mm. IsNodeReverse compares them with the node
            // points, may reorder sePnt through ref, and returns whether the ends are reversed.
            steelGirder.GetAnalyticalPoint(out editInfo.anaPntMM[0], out editInfo.anaPntMM[1], true);
            editInfo.bReverse = IsNodeReverse(steelGirder, editInfo.seNodeMM, editInfo.anaPntMM, ref editInfo.sePnt);

            editInfo.dRevitRotate   = steelGirder.GetRotate();

            // The Stb rotation arrives in degrees and is converted to radians, so 90 becomes about
            // 1.5708.
            editInfo.dStbRotate     = stbGirder.GetRotate() * System.Math.PI / 180.0;
            // The mirrored state is kept so that flange angles can be negated below.
            editInfo.bMirrord       = steelGirder.FamilyInstance.Mirrored;

            //  出寸、フランジ角度など取得
            for (int nStartEnd = 0; nStartEnd < 2; nStartEnd++)
            {
                {
                    //拡張データ(EDEXWEBDEHABA)
                    string sWebDehabaKey = string.Format(SteelCommonConst.ExtPropertyKey.WEB_DEHABA, SteelCommonConst.ExtPropertyKey.START_END[nStartEnd]);

                    //拡張データ設定
                    CCalStbExtPropertyCLI prop = stbGirder.GetExtProperty(sWebDehabaKey, m_sStbExtIdentifier);
                    // Without the property, dWebDehaba keeps whatever EditInfo initialised it to.
                    // A negative projection such as -5 is logged and clamped to 0 before the
                    // mm-to-feet conversion.
                    if (prop != null)
                    {
                        editInfo.dWebDehaba[nStartEnd] = prop.GetDoubleValue();
                        if (editInfo.dWebDehaba[nStartEnd] < 0.0)
                        {
                            LogTraceDebug(SteelLogOut.HeaderEditBeam, "ウェブ出幅[{0}]が0未満({1})のため、0を使用します。",
                                          nStartEnd, editInfo.dWebDehaba[nStartEnd]);
                            editInfo.dWebDehaba[nStartEnd] = 0.0;
                        }
                        editInfo.dWebDehaba[nStartEnd] = RvGeom.RvGeomFuncs.MmToFeet(editInfo.dWebDehaba[nStartEnd]);
                    }
                }

                {
                    //拡張データ(EDEXTAPERDIFF)
                    string sKey = string.Format(SteelCommonConst.ExtPropertyKey.TAPER_DIFF, SteelCommonConst.ExtPropertyKey.START_END[nStartEnd]);

                    //拡張データ設定
                    CCalStbExtPropertyCLI prop = stbGirder.GetExtProperty(sKey, m_sStbExtIdentifier);
                    if (prop != null)
                    {
                        editInfo.dTaperDiff[nStartEnd] = prop.GetDoubleValue();
                        // Non-zero differences with magnitude under 10 mm are treated as 0. For
                        // example, 6 or -9 become 0, while 10, -12 and exact 0 pass through before
                        // conversion to feet.
                        if (!RvGeom.RvGeomFuncs.IsZero(editInfo.dTaperDiff[nStartEnd]) &&
                            System.Math.Abs(editInfo.dTaperDiff[nStartEnd]) < 10)
                        {
                            LogTraceDebug(SteelLogOut.HeaderEditBeam, "テーパー部断面サイズ差[{0}]が±10未満({1})のため、0を使用します。",
                                          nStartEnd, editInfo.dTaperDiff[nStartEnd]);
                            editInfo.dTaperDiff[nStartEnd] = 0.0;
                        }
                        editInfo.dTaperDiff[nStartEnd] = RvGeom.RvGeomFuncs.MmToFeet(editInfo.dTaperDiff[nStartEnd]);
                    }
                }

                {
                    //拡張データ(EDEXFLNANGLE)
                    string sKey = string.Format(SteelCommonConst.ExtPropertyKey.FLN_ANGLE, SteelCommonConst.ExtPropertyKey.START_END[nStartEnd]);

                    //拡張データ設定
                    CCalStbExtPropertyCLI prop = stbGirder.GetExtProperty(sKey, m_sStbExtIdentifier);
                    if (prop != null)
                    {
                        // Degrees become radians and the sign flips for mirrored instances. For
                        // example, 15 degrees on a mirrored family becomes about -0.2618 rad.
                        editInfo.dFlnAngle[nStartEnd] = RvGeom.RvGeomFuncs.DegreeToRadian(prop.GetDoubleValue());
                        if (editInfo.bMirrord)
                            editInfo.dFlnAngle[nStartEnd] = -editInfo.dFlnAngle[nStartEnd];
                    }
                }

                {
                    //拡張データ(EDEXEDGECUTV)
                    string sCutvKey = string.Format(SteelCommonConst.ExtPropertyKey.EDGE_CUTV, SteelCommonConst.ExtPropertyKey.START_END[nStartEnd]);

                    //拡張データ設定
                    editInfo.cutv[nStartEnd] = GetExtPropPoint(stbGirder, sCutvKey);
                    // With no stored cut vector, both ends take the normal vector between the two
                    // end points, and the start end negates it, so the two ends face opposite
                    // ways.
                    if (editInfo.cutv[nStartEnd] == null)
                    {
                        editInfo.cutv[nStartEnd] = RvGeom.RvGeomFuncs.GetNormalVector(editInfo.sePnt[0], editInfo.sePnt[1]);
                        if (nStartEnd == 0)
                            editInfo.cutv[nStartEnd] = editInfo.cutv[nStartEnd].Negate();
                    }

                    // Stored and computed vectors alike are normalised, so they can serve as plane
                    // normals in the cutback distance calculation.
                    editInfo.cutv[nStartEnd] = editInfo.cutv[nStartEnd].Normalize();
                }
            }

            // Only the three scalar pairs are swapped here. sePnt was already reordered by
            // IsNodeReverse, and cutv was computed after that reorder.
            if (editInfo.bReverse) //ねじれ等により節点が反対の場合は出幅等入れ替え
            {
                RvCommon.RvCommonFuncs.Swap(ref editInfo.dWebDehaba[0], ref editInfo.dWebDehaba[1]);
                RvCommon.RvCommonFuncs.Swap(ref editInfo.dTaperDiff[0], ref editInfo.dTaperDiff[1]);
                RvCommon.RvCommonFuncs.Swap(ref editInfo.dFlnAngle[0], ref editInfo.dFlnAngle[1]);
            }

            return editInfo;
        }
        /// <summary>
        /// Runs func over every member inside a single Transaction named after the pass. The loop
        /// makes at most two attempts: when the commit reports failing elements on the first
        /// attempt, they join skipElementIds and the whole pass runs again. A second failure only
        /// marks the result false.
        /// </summary>
        private bool EditGirdersMain(RvCommon.RvTreadProgressBar prgBar, IList<SteelGirder> steelGirders, IList<EditInfo> editInfos, ISet<ElementId> skipElementIds, EditGirderDelegate func, string funcName)
        {
            bool isSuccess = true;
            bool isRetry = false;
            int nCount = steelGirders.Count;

            string sLogOut = SteelLogOut.HeaderEditBeam;
            LogTraceDateAndMemory(false, sLogOut, "【{0}開始】({1}本)", funcName, nCount);

            string sFuncName = Properties.Resources.IMP_PROG_EDIT_GIRDER + "[" + funcName + "中]";
            prgBar.SetSubRange(sFuncName, 0, nCount);

            while (true)
            {
                using (Transaction trans = new Transaction(this.DbDoc, funcName))
                {
                    // The handler is tied to this transaction and collects the element IDs that
                    // raise failures while committing.
                    var handler = RvCommon.RvCommonFuncs.CreateFailureHandler(trans, SteelLogOut.Instance, sLogOut);

                    trans.Start();

                    for (int i = 0; i < nCount; i++)
                    {
                        prgBar.SubStep();
                        // Cancelling rolls back every change made in this attempt of the pass and
                        // reports true.
                        if (prgBar.Canceled)
                        {
                            trans.RollBack();
                            return true;
                        }
                      
                        
                        SteelGirder steelGirder = steelGirders[i];
                        EditInfo editInfo = editInfos[i];
                        if (editInfo != null)
                        {
                            // This only takes effect on the retry, or if the caller pre-filled the
                            // set.
                            if (skipElementIds.Contains(steelGirder.FamilyInstance.Id))
                                continue;

                            // A false result from func is only logged. It neither marks the pass
                            // as failed nor adds the element to the skip set.
                            if (!func(steelGirder, editInfo))
                            {
                                LogTrace(true, sLogOut, "梁[{0}]の{1}に失敗しました。", steelGirder.FamilyInstance.Id, funcName);
                            }
                        }
                        
                    }

                    trans.Commit();

                    // Only failures raised at commit, gathered by the handler, trigger the retry.
                    // Failures returned by func do not.
                    if (0 < handler.ErrorElementIds.Count)
                    {
                        if (!isRetry)
                        {
                            foreach (var elementId in handler.ErrorElementIds)
                                skipElementIds.Add(elementId);

                            LogTrace(false, sLogOut, "リトライ開始 スキップ要素数:" + skipElementIds.Count.ToString());
                            isRetry = true;

                            continue;
                        }
                        else
                        {
                            // After the retry the loop ends regardless. Elements still failing are
                            // counted in the log but not retried again.
                            isSuccess = false;
                            LogTrace(true, sLogOut, "リトライ後もエラー発生 エラー要素数:" + handler.ErrorElementIds.Count.ToString());
                        }
                    }
                }

                break;
            }

            return isSuccess;
        }
        /// <summary>
        /// Resets web projection, taper size difference and flange angle to 0 for each end flagged
        /// for editing: index 0 is the start and index 1 the end. Setter failures are only logged.
        /// An exception rolls back both ends and returns false.
        /// </summary>
        private bool EditGirderClearParameter(SteelGirder steelGirder, EditInfo editInfo)
        {
            // 梁編集時常に出幅、テーパー部断面サイズ差、フランジ角度を初期化
            bool edit1ON = this.IsBuzaiEdit(steelGirder.FamilyInstance.Id, 0);
            bool edit2ON = this.IsBuzaiEdit(steelGirder.FamilyInstance.Id, 1);
            if (!edit1ON && !edit2ON) return true;

            #region 親トランザクション
            SubTransaction subTrans = null;
            using (subTrans = new SubTransaction(this.DbDoc))
            {
                if (subTrans != null)
                    subTrans.Start();

                try
                {
                    if (edit1ON)
                    {
                        if (!steelGirder.SetParamStartWebDehaba(0))
                        {
                            LogTraceDebug(SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0} ID:{1}]の「始端ウェブ出幅」パラメータのクリアに失敗",
                                steelGirder.FamilyInstance.Symbol.Name, steelGirder.FamilyInstance.Id);
                        }
                        if (!steelGirder.SetParamStartTaperSize(0))
                        {
                            LogTraceDebug(SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0} ID:{1}]の「始端テーパー部断面サイズ差」パラメータのクリアに失敗",
                                steelGirder.FamilyInstance.Symbol.Name, steelGirder.FamilyInstance.Id);
                        }
                        if (!steelGirder.SetParamStartFlnAngle(0))
                        {
                            LogTraceDebug(SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0} ID:{1}]の「始端フランジ角度」パラメータのクリアに失敗",
                                steelGirder.FamilyInstance.Symbol.Name, steelGirder.FamilyInstance.Id);
                        }
                    }
                    if (edit2ON)
                    {
                        if (!steelGirder.SetParamEndWebDehaba(0))
                        {
                            LogTraceDebug(SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0} ID:{1}]の「終端ウェブ出幅」パラメータのクリアに失敗",
                                steelGirder.FamilyInstance.Symbol.Name, steelGirder.FamilyInstance.Id);
                        }
                        if (!steelGirder.SetParamEndTaperSize(0))
                        {
                            LogTraceDebug(SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0} ID:{1}]の「終端テーパー部断面サイズ差」パラメータのクリアに失敗",
                                steelGirder.FamilyInstance.Symbol.Name, steelGirder.FamilyInstance.Id);
                        }
                        if (!steelGirder.SetParamEndFlnAngle(0))
                        {
                            LogTraceDebug(SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0} ID:{1}]の「終端フランジ角度」パラメータのクリアに失敗",
                                steelGirder.FamilyInstance.Symbol.Name, steelGirder.FamilyInstance.Id);
                        }
                    }

                    if (subTrans != null)
                        subTrans.Commit();
                }
                catch
                {
                    if (subTrans != null)
                        subTrans.RollBack();

                    LogTrace(true, SteelLogOut.HeaderEditBeam, "梁[{0}]のウェブ出幅クリアに失敗しました。",
                             steelGirder.FamilyInstance.Id);
                    return false;
                }
            }
            #endregion

            return true;
        }
        /// <summary>
        /// Computes start and end cutbacks from the top-centre solid line of the family and the
        /// target end points, then writes them for ends that are flagged and whose cutback
        /// magnitude is within the configured allowance.
        /// </summary>
        private bool EditGirderCutback(SteelGirder steelGirder, EditInfo editInfo)
        {
            #region  カットバック算出 詳細向け

            XYZ[] girderLineElf = new XYZ[2];
            // A non-zero return from GetSolidJustificationLine is treated as failure, and nothing
            // is written for this member.
            if (steelGirder.GetSolidJustificationLine(out girderLineElf[0], out girderLineElf[1], ZJustification.Top, YJustification.Center, XYZ.BasisX,false) != 0)
            {
                LogTrace(true, SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0}]のソリッド芯線取得に失敗しました。",
                         steelGirder.FamilyInstance.Id);
                return false;
            }
            RvGeom.RvGeomFuncs.FeetToMm(girderLineElf);

            // solidの芯線からの反映値として1回目設定
            double dStartCutback = steelGirder.HasBuiltInParameter(BuiltInParameter.START_JOIN_CUTBACK) != null ?
                                                    steelGirder.GetParamStartJoinCutback() : - steelGirder.GetParamStartExtension();//ファミリが適用していない場合
            // When the family lacks the join-cutback parameter, the negated extension is the
            // starting value. The write below uses the same sign mapping in reverse.
            double dEndCutback = steelGirder.HasBuiltInParameter(BuiltInParameter.END_JOIN_CUTBACK) != null ?
                                                    steelGirder.GetParamEndJoinCutback() : - steelGirder.GetParamEndExtension();

            // カットバック値を求める。
            Line startBoundLine = RvGeom.RvGeomFuncs.CreateBoundLine(editInfo.sePnt[0], editInfo.sePnt[1], false);
            // A null result means the two end points coincide, and the member is left unchanged.
            if (startBoundLine == null)
            {
                LogTrace(true, SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0}]の始終端点(節点＋オフセット位置)が同一のためBoundLine作成に失敗しました。",
                         steelGirder.FamilyInstance.Id);
                return false;
            }

            // Each side cut is the unsigned distance from the solid line's end point to the plane
            // through the target end point, with that end's cut vector as normal.
            double dStartSideCut = System.Math.Abs(RvGeom.RvGeomFuncs.GetPlanePointDistance(girderLineElf[0], editInfo.cutv[0], editInfo.sePnt[0]));
            double dEndSideCut = System.Math.Abs(RvGeom.RvGeomFuncs.GetPlanePointDistance(girderLineElf[1], editInfo.cutv[1], editInfo.sePnt[1]));

            #region 修正後の始終端点となるStbから求めた芯点と仕上り芯点から板厚を引いた点とのベクトルを算出
            UV normalStart = RvGeom.RvGeomFuncs.GetNormalVector2d(editInfo.sePnt[0], editInfo.sePnt[1]);
            UV vector = RvGeom.RvGeomFuncs.GetNormalVector2d(editInfo.sePnt[0], girderLineElf[0]);
            // A positive dot product means the solid's start lies further along the member than
            // the target start, so the cutback shrinks. For example, a base of 0 with a side cut
            // of 20 gives -20; otherwise it gives +20.
            if (RvGeom.RvGeomFuncs.CompareDouble(normalStart.DotProduct(vector), 0) > 0)
                dStartCutback -= dStartSideCut;
            else
                dStartCutback += dStartSideCut;

            // The end side uses the reversed start-to-end direction, so a positive dot again means
            // the solid end lies inward of the target end point.
            UV normalEnd = RvGeom.RvGeomFuncs.GetNormalVector2d(editInfo.sePnt[1], girderLineElf[1]);
            if (RvGeom.RvGeomFuncs.CompareDouble(normalStart.Negate().DotProduct(normalEnd), 0) > 0)
                dEndCutback -= dEndSideCut;
            else
                dEndCutback += dEndSideCut;
            #endregion

            //客先要望によりカットバック値の微調整を可変に
            double dValue = SteelSystemCommon.Instance.GetParamEditAlw(1);
            // The allowance from GetParamEditAlw(1) is in mm and is converted before comparison.
            // For example, with 50 mm, a cutback worth 30 mm is written while one worth 80 mm is
            // left unchanged.
            bool bDo1 = true;
            bool bDo2 = true;
            if (RvGeom.RvGeomFuncs.CompareDouble(System.Math.Abs(dStartCutback), RvGeom.RvGeomFuncs.MmToFeet(dValue)) > 0)
                bDo1 = false;
            if (RvGeom.RvGeomFuncs.CompareDouble(System.Math.Abs(dEndCutback), RvGeom.RvGeomFuncs.MmToFeet(dValue)) > 0)
                bDo2 = false;

            // An end that is not flagged for editing is never written, whatever its computed
            // cutback.
            if (!this.IsBuzaiEdit(steelGirder.FamilyInstance.Id, 0))
                bDo1 = false;

            if (!this.IsBuzaiEdit(steelGirder.FamilyInstance.Id, 1))
                bDo2 = false;

            if (bDo1 || bDo2)
            {
                #region 親トランザクション
                SubTransaction subTrans = null;
                using (subTrans = new SubTransaction(this.DbDoc))
                {
                    if (subTrans != null)
                        subTrans.Start();

                    try
                    {
                        if(bDo1)
                        {
                            // The join-cutback parameter takes the value directly. Otherwise the
                            // extension gets its negation, matching how the starting value was
                            // read.
                            if (steelGirder.HasBuiltInParameter(BuiltInParameter.START_JOIN_CUTBACK) != null) //ファミリが適用しているか
                            {
                                if (!steelGirder.SetParamStartJoinCutback(dStartCutback))
                                {
                                    LogTrace(true, SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0} ID:{1}]の「始端カットバック」パラメータの設定に失敗",
                                     steelGirder.FamilyInstance.Symbol.Name, steelGirder.FamilyInstance.Id);
                                }
                            }
                            else
                            {
                                if (!steelGirder.SetParamStartExtension(-dStartCutback))//ファミリが適用していない場合
                                {
                                    LogTrace(true, SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0} ID:{1}]の「始端延長」パラメータの設定に失敗",
                                     steelGirder.FamilyInstance.Symbol.Name, steelGirder.FamilyInstance.Id);
                                }
                            }
                        }
                        if (bDo2)
                        {
                            if (steelGirder.HasBuiltInParameter(BuiltInParameter.END_JOIN_CUTBACK) != null) //ファミリが適用しているか
                            {
                                if (!steelGirder.SetParamEndJoinCutback(dEndCutback))
                                {
                                    LogTrace(true, SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0} ID:{1}]の「終端カットバック」パラメータの設定に失敗",
                                    steelGirder.FamilyInstance.Symbol.Name, steelGirder.FamilyInstance.Id);
                                }
                            }
                            else
                            {
                                if (!steelGirder.SetParamEndExtension(-dEndCutback))//ファミリが適用していない場合
                                {
                                    LogTrace(true, SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0} ID:{1}]の「終端延長」パラメータの設定に失敗",
                                     steelGirder.FamilyInstance.Symbol.Name, steelGirder.FamilyInstance.Id);
                                }
                            }
                        }

                        // Setter failures are logged but still committed with the other end. Only
                        // an exception rolls back both ends and returns false.
                        if (subTrans != null)
                            subTrans.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        SteelCommandBase.LogTraceDebug(SteelLogOut.HeaderEditBeam, ex.Message);
                        if (subTrans != null)
                            subTrans.RollBack();
                        return false;
                    }
                }
                #endregion
            }


            #endregion

            return true;
        }
        /// <summary>
        /// Writes the EditInfo values for each flagged end after the clearing and cutback passes.
        /// NaN values are skipped, and web projection is also skipped when negative. Setter
        /// failures are logged only; an exception rolls back both ends of this member and returns
        /// false.
        /// </summary>
        private bool EditGirderEdge(SteelGirder steelGirder, EditInfo editInfo)
        {
            bool edit1ON = this.IsBuzaiEdit(steelGirder.FamilyInstance.Id, 0);
            bool edit2ON = this.IsBuzaiEdit(steelGirder.FamilyInstance.Id, 1);

            if (!edit1ON && !edit2ON)
                return true;

            #region 親トランザクション
            SubTransaction subTrans = null;
            using (subTrans = new SubTransaction(this.DbDoc))
            {
                if (subTrans != null)
                    subTrans.Start();

                try
                {
                    if (edit1ON)
                    {
                        // dWebDehaba was already clamped to 0 or above when read from its
                        // property. This check matters for values that did not come through that
                        // path.
                        if (!double.IsNaN(editInfo.dWebDehaba[0]) && 0.0 <= editInfo.dWebDehaba[0])
                       {
                            if (!steelGirder.SetParamStartWebDehaba(editInfo.dWebDehaba[0]))
                            {
                                LogTraceDebug(SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0} ID:{1}]の「始端ウェブ出幅」パラメータの設定に失敗",steelGirder.FamilyInstance.Symbol.Name, steelGirder.FamilyInstance.Id);
                            }
                        }
                        if (!double.IsNaN(editInfo.dTaperDiff[0]))
                        {
                            if (!steelGirder.SetParamStartTaperSize(editInfo.dTaperDiff[0]))
                            {
                                LogTraceDebug(SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0} ID:{1}]の「始端テーパー部断面サイズ差」パラメータの設定に失敗",
                                             steelGirder.FamilyInstance.Symbol.Name, steelGirder.FamilyInstance.Id);
                            }
                        }
                        if (!double.IsNaN(editInfo.dFlnAngle[0]))
                        {
                            if (!steelGirder.SetParamStartFlnAngle(editInfo.dFlnAngle[0]))
                            {
                                LogTraceDebug(SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0} ID:{1}]の「始端フランジ角度」パラメータの設定に失敗",
                                             steelGirder.FamilyInstance.Symbol.Name, steelGirder.FamilyInstance.Id);
                            }
                        }
                    }
                    if (edit2ON)
                    {
                        if (!double.IsNaN(editInfo.dWebDehaba[1]) && 0.0 <= editInfo.dWebDehaba[1])
                        {
                            if (!steelGirder.SetParamEndWebDehaba(editInfo.dWebDehaba[1]))
                            {
                                LogTraceDebug(SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0} ID:{1}]の「終端ウェブ出幅」パラメータの設定に失敗",
                                             steelGirder.FamilyInstance.Symbol.Name, steelGirder.FamilyInstance.Id);
                            }
                        }
                        if (!double.IsNaN(editInfo.dTaperDiff[1]))
                        {
                            if (!steelGirder.SetParamEndTaperSize(editInfo.dTaperDiff[1]))
                            {
                                LogTraceDebug(SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0} ID:{1}]の「終端テーパー部断面サイズ差」パラメータの設定に失敗",
                                             steelGirder.FamilyInstance.Symbol.Name, steelGirder.FamilyInstance.Id);
                            }
                        }
                        if (!double.IsNaN(editInfo.dFlnAngle[1]))
                        {
                            if (!steelGirder.SetParamEndFlnAngle(editInfo.dFlnAngle[1]))
                            {
                                LogTraceDebug(SteelLogOut.HeaderEditBeam, "ファミリインスタンス[{0} ID:{1}]の「終端フランジ角度」パラメータの設定に失敗",
                                             steelGirder.FamilyInstance.Symbol.Name, steelGirder.FamilyInstance.Id);
                            }
                        }
                    }

                    if (subTrans != null)
                        subTrans.Commit();
                }
                catch (System.Exception ex)
                {
                    if (subTrans != null)
                        subTrans.RollBack();

                    // The exception is logged without the error flag, unlike the other failures
                    // here, though the method still reports false.
                    LogTrace(false, SteelLogOut.HeaderEditBeam, "梁[{0}]の端部調整ﾊﾟﾗﾒｰﾀ設定に失敗しました。(例外:{1})",
                             steelGirder.FamilyInstance.Id.Value, ex.Message);
                    return false;
                }
            }
            #endregion

            return true;
        }
        #endregion

    }
}
