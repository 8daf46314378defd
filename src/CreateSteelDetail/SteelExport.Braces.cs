/*
 * Builds the brace, grid-axis, story and column-section parts of an ST-Bridge model from Revit
 * elements, and writes them through the shared m_stb builder. ProcessBrace resolves both end
 * nodes, first from linked analytical hubs and then from node lookup. When auto positioning is on,
 * CorrectionBracePos and GetAdjustAnalyticalPoint first snap the ends to girder or column lines.
 * ProcessBrace then gathers rotation, section, eccentric offsets, end releases and joint lengths
 * before adding the brace and tagging it with the Revit id and component endpoints. OutputAxes and
 * OutputStories rely on the m_gridNodeIds and m_levelNodeIds maps already being filled;
 * OutputStories also deletes any dummy levels created during brace level lookup. StoreSecColumnS
 * registers column sections, suffixing the mark of columns on ready-made bases with their base
 * index.
 */
using CreateSteelDetail.Properties;
using RvCommon;
using RvGeom;
using RvSteel;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using ARDB2 = Autodesk.Revit.DB.Structure;

namespace CreateSteelDetail
{
    /// <summary>
    /// 鉄骨拾いから接合部作図用のSTBファイルを作成する処理
    /// </summary>
    internal partial class SteelExport : SteelCommandBase, IDisposable
    {
        #region ブレース作成

        /// <summary>
        /// ブレースを作成する。
        /// </summary>
        /// <param name="info">ブレース部材情報</param>
        /// <returns>　1:成功
        ///   負値:失敗
        /// </returns>

        private int ProcessBrace(BraceInfo info)
        {
            // Returns 1 on success; every failure returns a negative code after logging, and no
            // STB brace is added when the failure happens before AddBrace. Each end starts from
            // the pre-computed millimetre endpoint in info.m_SE.
            FamilyInstance inst = info.m_Inst;
            XYZ start, end;
            // Holds the STB node id for each end when the end is linked to a known hub; -1 means
            // the node must still be found by position.
            int[] linkHub = new int[] { -1, -1 };
            SteelBrace stBrace = new SteelBrace(inst);
            ElementId elemId;

            // 始点終点座標取得
            start = info.m_SE[0].m_XYZMM;
            end = info.m_SE[1].m_XYZMM;

            for (int i = 0; i < 2; i++)
            {
                // elemId is reset from the analytical association on every pass, because
                // GetLinkHub overwrites it with the hub id through its out parameter.
                elemId = AnalyticalMgr.GetAssociatedElementId(inst.Id);
                // A link is used only when GetLinkHub returns 0 and the hub is already mapped to
                // an STB node in m_LinkTarget; otherwise the end keeps its input coordinate.
                if ((m_SteelAnalysisMgr.GetLinkHub(elemId, i, out elemId) == 0) &&
                    (m_LinkTarget.ContainsKey(elemId)))
                {
                    linkHub[i] = m_LinkTarget[elemId];
                    var node = m_stb.GetRoot().GetModel().GetNodes().GetNode(linkHub[i]);
                    // The linked end takes the stored node's coordinates, so later correction and
                    // node lookup start from the hub position.
                    if (i == 0) start = new XYZ(node.GetX(), node.GetY(), node.GetZ());
                    else end = new XYZ(node.GetX(), node.GetY(), node.GetZ());
                }
            }

            var stUsage = stBrace.GetParamInstanceStructUsage();

            // ブレース位置の補正
            XYZ correctedStart = start;
            XYZ correctedEnd = end;
            // On any non-negative result, CorrectionBracePos has already overwritten both ref
            // points with the snapped analytical positions, including its early-exit paths.
            if (OptionAutoBracePos)
            {
                int rt = CorrectionBracePos(ref correctedStart, ref correctedEnd, inst, stUsage);
                if (rt < 0) return -11;
                start = correctedStart;
                end = correctedEnd;
            }

            KIND_BRACE_CLI kbc = (KIND_BRACE_CLI)stBrace.GetBraceType();

            Level refBraceLevel = stBrace.GetParamReferenceLevel();
            // For horizontal braces, the reference level is replaced by a girder level matched to
            // the end heights within m_dKaiMarumeAlw; this may add entries to m_DummyLevels, which
            // OutputStories later deletes.
            if (stBrace.GetBraceType() == (int)KIND_BRACE_CLI.HORIZONTAL_2)
            {
                GetGirderBraceLevel(out refBraceLevel, stBrace, start.Z, end.Z, m_dKaiMarumeAlw, true, m_DummyLevels);
            }

            // 節点ID取得
            int startNodeId = linkHub[0];
            int endNodeId = linkHub[1];
            // Only ends without a linked hub are searched by position and brace kind; a failed
            // start lookup returns -2 and a failed end lookup returns -3.
            if (linkHub[0] < 0)
            {
                startNodeId = FindBraceNode(stBrace, kbc, start, refBraceLevel);
                if (startNodeId < 0) {
                    LogTrace(true, SteelLogOut.HeaderExportBrace,
                        "ファミリ(名前:{0} ID:{1})の始点({2},{3},{4})のノードIDを取得できませんでした", info.m_Inst.Name, info.m_Inst.Id, start.X, start.Y, start.Z);
                    return -2;
                }
            }
            if (linkHub[1] < 0)
            {
                endNodeId = FindBraceNode(stBrace, kbc, end, refBraceLevel);
                if (endNodeId < 0) {
                    LogTrace(true, SteelLogOut.HeaderExportBrace,
                        "ファミリ(名前:{0} ID:{1})の終点({2},{3},{4})のノードIDを取得できませんでした", info.m_Inst.Name, info.m_Inst.Id, end.X, end.Y, end.Z);
                    return -3;
                }
            }

            // 回転角度
            double rotate = stBrace.GetRotate();
            // A NaN rotation means the angle could not be read, and the brace is rejected with -4.
            if (double.IsNaN(rotate)) {
                LogTrace(true, SteelLogOut.HeaderExportBrace,
                    "ファミリ(名前:{0} ID:{1})の回転角度を取得できませんでした", info.m_Inst.Name, info.m_Inst.Id);
                return -4;
            }

            // 断面ID
            int secId = FindSecBraceS(stBrace, kbc);
            // A missing section definition is logged only at debug level, unlike the other
            // failures, and returns -5.
            if (secId < 0)
            {
                LogTraceDebug(SteelLogOut.HeaderExportBrace,
                    "ファミリ(名前:{0} ID:{1})のSブレース鉄骨断面の定義を取得できませんでした", info.m_Inst.Name, info.m_Inst.Id);
                return -5;
            }

            // 始点・終点の節点座標
            var startNode = m_stb.GetRoot().GetModel().GetNodes().GetNode(startNodeId);
            // The offsets are measured against the final STB node positions, not the corrected
            // input points, so they describe the solid's shift from the node-to-node line.
            XYZ striderStart = new XYZ(startNode.GetX(), startNode.GetY(), startNode.GetZ());
            var endNode = m_stb.GetRoot().GetModel().GetNodes().GetNode(endNodeId);
            XYZ striderEnd = new XYZ(endNode.GetX(), endNode.GetY(), endNode.GetZ());

            // 心ズレ距離
            Line linetemp = GetSolidJustificationLine(stBrace, XYZ.BasisX,
                ARDB2.ZJustification.Center, ARDB2.YJustification.Center, false);

            // The solid's center/center justification line is the reference for the eccentricity;
            // without it no offset can be computed.
            if (linetemp == null)
            {
                LogTrace(true, SteelLogOut.HeaderExportBrace,
                    "ファミリ(名前:{0} ID:{1})のソリッド形状情報を取得できませんでした", info.m_Inst.Name, info.m_Inst.Id);
                return -6;
            }

            // Row 0 holds the start-side offset and row 1 the end-side offset, each as three
            // components, matching the order of the AddBrace arguments.
            double[,] offset = GetSolidJustificationLineOffset(linetemp, striderStart, striderEnd);
            if (offset == null)
            {
                LogTrace(true, SteelLogOut.HeaderExportBrace,
                    "ファミリ(名前:{0} ID:{1})のオフセット情報を取得できませんでした", info.m_Inst.Name, info.m_Inst.Id);
                return -6;
            }

            // 始端条件・終端条件
            string joinJoinI = KIND_CONDITION_CLI.PIN_2.ToString();
            string joinJoinJ = KIND_CONDITION_CLI.PIN_2.ToString();
            // Both ends default to PIN_2; the analytical release can only change an end to
            // RIGID_1.
            var resultZ = stBrace.GetAnalyticalRelease(out ARDB2.ReleaseType reI, out ARDB2.ReleaseType reJ);

            if (!resultZ)
            {
                LogTrace(true, SteelLogOut.HeaderExportBrace,
                    "ファミリ(名前:{0} ID:{1})の解析線から始端条件・終端条件を取得できませんでした", info.m_Inst.Name, info.m_Inst.Id);
                return -7;
            }

            // A Pin release keeps PIN_2 silently, Fixed becomes RIGID_1, and any other release
            // type is logged as a warning and treated as pin.
            if (reI != ARDB2.ReleaseType.Pin && reI != ARDB2.ReleaseType.Fixed)
            {
                // 解析線のリリースがピン以外の場合はメッセージを出して
                // ピンを入力したものとして処理続行する
                LogTrace(false, SteelLogOut.HeaderExportBrace,
                    "ファミリ(名前:{0} ID:{1})の解析線の「基準のリリース」がピン以外({2})です。ピンとして処理を続行します", info.m_Inst.Name, info.m_Inst.Id, reI);
            }
            else if(reI == ARDB2.ReleaseType.Fixed)
            {
                joinJoinI = KIND_CONDITION_CLI.RIGID_1.ToString();
            }
            if (reJ != ARDB2.ReleaseType.Pin && reJ != ARDB2.ReleaseType.Fixed)
            {
                // 解析線のリリースがピン以外の場合はメッセージを出して
                // ピンを入力したものとして処理続行する
                LogTrace(false, SteelLogOut.HeaderExportBrace,
                    "ファミリ(名前:{0} ID:{1})の解析線の「上部のリリース」がピン以外({2})です。ピンとして処理を続行します", info.m_Inst.Name, info.m_Inst.Id, reJ);
            }
            else if (reJ == ARDB2.ReleaseType.Fixed)
            {
                joinJoinJ = KIND_CONDITION_CLI.RIGID_1.ToString();
            }

            // 継手位置
            int jointCount = 0;
            int jointCountMax = 0;
            // double.MinValue is passed to AddBrace unchanged when no joint applies, that is for
            // non-H braces, when the parameter read fails, or when the joint count is zero.
            double jointLengthI = double.MinValue;
            double jointLengthJ = double.MinValue;
            if (stBrace.IsHBrace())
            {
                // Joint distances are computed only when the joint-count parameter reads
                // successfully (returns 1) and is positive.
                if (stBrace.GetParamJointCount(out int paramJointCount) == 1 && 0 < paramJointCount)
                {
                    SteelCommonFuncs.GetJointDist(out jointCountMax, out jointCount,
                        out jointLengthI, out jointLengthJ, stBrace, paramJointCount, false, true);
                }
            }

            // ファミリ定義（SteelDefine）
            SteelDefine.FamilyDefine familyDefine = SteelDefine.Instance.GetFamilyDefine(inst);

            // ブレースの取付き方向
            if(JudgeReverse(inst, familyDefine, ref rotate) == true)
            {
                // Swapping the nodes alone would leave the end data misaligned, so the end
                // conditions, joint lengths and all three offset components of each row are
                // swapped with them; JudgeReverse may also adjust rotate through its ref
                // parameter.
                RvCommonFuncs.Swap(ref startNodeId, ref endNodeId);
                RvCommonFuncs.Swap(ref joinJoinI, ref joinJoinJ);
                RvCommonFuncs.Swap(ref jointLengthI, ref jointLengthJ);

                for (int i1 = 0; i1 < 3; i1++)
                RvCommonFuncs.Swap(ref offset[0,i1], ref offset[1,i1]);
            }

            // 回転角度の角度の定義が鉄骨伏図と異なるため、変換を行う
            double angle = ConvStbRotate(rotate);

            // ブレース追加
            int AddBraceId = m_stb.AddBrace(inst.Name, startNodeId, endNodeId, angle,
                                            secId, KIND_STRUCTURE_CLI.STEEL_2.ToString(),
                                            joinJoinI, joinJoinJ, null, jointLengthI, jointLengthJ, null, null,
                                            offset[0, 0], offset[0, 1], offset[0, 2],
                                            offset[1, 0], offset[1, 1], offset[1, 2]);
            // A negative id from AddBrace means the brace was not added, and processing stops
            // before any extended properties are written.
            if (AddBraceId < 0)
            {
                LogTrace(true, SteelLogOut.HeaderExportBrace,
                    "ファミリ(名前:{0} ID:{1})のAddBraceに失敗", info.m_Inst.Name, info.m_Inst.Id);
                return -6;
            }

            // ファミリインスタンスのIDとST-Bridgeの「Brace」要素のID対応付け
            string elemName = "StbBrace";
            // Links the Revit instance id to the new StbBrace element as an extended property.
            if (!AddExtPropElementId(elemName, AddBraceId, inst.Id))
            {
                LogTrace(true, SteelLogOut.HeaderExportBrace,
                    "要素({0} ID:{1})の拡張属性にRevit要素ID({2})を設定できませんでした", elemName, AddBraceId, inst.Id);
                return -7;
            }

            // 始端・終端端点平面座標
            if (!stBrace.GetLocationPoint(out var Sposition, out var Eposition))
            {
                // The component endpoints are read in feet and converted to millimetres before
                // being stored as COMPONENT_START and COMPONENT_END.
                LogTrace(true, SteelLogOut.HeaderExportBrace,
                    "ﾌﾞﾚｰｽ(Revit要素ID:{0})のｺﾝﾎﾟｰﾈﾝﾄ端点を取得できませんでした", info.m_Inst.Id.Value);
                return -8;
            }

            // 解析線始端端点平面座標を出力
            if (!AddExtPropXyz(elemName, AddBraceId, SteelCommonConst.ExtPropertyKey.COMPONENT_START,
                               RvGeomFuncs.FeetToMm(Sposition)))
            {
                LogTrace(true, SteelLogOut.HeaderExportBrace,
                    "要素({0} ID:{1})の拡張属性に始点側ｺﾝﾎﾟｰﾈﾝﾄ端点を設定できませんでした", elemName, AddBraceId);
                return -9;
            }

            // 解析線終端端点平面座標を出力
            if (!AddExtPropXyz(elemName, AddBraceId, SteelCommonConst.ExtPropertyKey.COMPONENT_END,
                               RvGeomFuncs.FeetToMm(Eposition)))
            {
                LogTrace(true, SteelLogOut.HeaderExportBrace,
                    "要素({0} ID:{1})の拡張属性に終点側ｺﾝﾎﾟｰﾈﾝﾄ端点を設定できませんでした", elemName, AddBraceId);
                return -10;
            }

            return 1;
        }

        /// <summary>
        ///     補正基準梁へ垂直に補正する
        /// </summary>
        /// <param name="start">始点</param>
        /// <param name="end">終点</param>
        /// <returns>　0以上:成功</returns>
        private int CorrectionBracePos(ref XYZ start, ref XYZ end, FamilyInstance inst, ARDB2.StructuralInstanceUsage stUsage)
        {
            // Returns -1 only when the final adjustment call fails; skipped cases and every other
            // usage return 0. Both ref points are replaced by snapped analytical points before any
            // skip check, so callers receive adjusted coordinates even when no adjustment is
            // applied.
            ElementId brId1;
            ElementId brId2;
            ElementId clmId1;
            ElementId clmId2;
            List<ElementId> brIds1;
            List<ElementId> brIds2;
            List<ElementId> clmIds1;
            List<ElementId> clmIds2;

            // 補正解析線取得
            CrossNode clmCrossNode1;
            // Both ends are snapped with girder-line priority. The out lists receive the beams and
            // columns within range when no member lies near the point's center.
            XYZ cmrPos1 = GetAdjustAnalyticalPoint(start,
                true, // 始端は梁芯上優先
                out clmCrossNode1,
                out brId1, out clmId1, out brIds1, out clmIds1);
            start = new XYZ(cmrPos1.X, cmrPos1.Y, cmrPos1.Z);

            CrossNode clmCrossNode2;
            XYZ cmrPos2 = GetAdjustAnalyticalPoint(end,
                true, // 終端は梁芯上優先
                out clmCrossNode2,
                out brId2, out clmId2, out brIds2, out clmIds2);
            end = new XYZ(cmrPos2.X, cmrPos2.Y, cmrPos2.Z);

            switch (stUsage)
            {
                    case ARDB2.StructuralInstanceUsage.Brace:
                    case ARDB2.StructuralInstanceUsage.KickerBracing:
                        // The near-center column, if any, joins the in-range column lists so that
                        // the setback check sees every candidate column at each end.
                        if (clmId1 != null) clmIds1.Add(clmId1);
                        if (clmId2 != null) clmIds2.Add(clmId2);
                        // A result of 1 means the brace attaches to a setback column, and the
                        // adjustment is skipped with a log entry.
                        if (SteelCmdBraceAdjust.IsBraceSetBackColm(
                            DbDoc, start, end, clmIds1, clmIds2) == 1)
                        {
                            LogTrace(false, SteelLogOut.HeaderAdjustBrace,
                                "ブレース(名前:{0} 要素ID:{1})がセットバック柱に取付くため調整除外します。", inst.Name, inst.Id.ToString());
                            return 0;
                        }

                        XYZ pos1 = null;
                        if (clmCrossNode1 != null) pos1 = clmCrossNode1.XYZ;
                        if (pos1 == null) pos1 = start;

                        XYZ pos2 = null;
                        if (clmCrossNode2 != null) pos2 = clmCrossNode2.XYZ;
                        if (pos2 == null) pos2 = end;

                        // 始端・終端の平面形状が同じ場合は調整をスキップ
                        if (RvGeomFuncs.IsEqualXYZ(
                            start, end, RvGeomFuncs.AlwPnt) ||
                            RvGeomFuncs.CompareDouble(start.X, end.X, RvGeomFuncs.AlwPnt) == 0 &&
                            RvGeomFuncs.CompareDouble(start.Y, end.Y, RvGeomFuncs.AlwPnt) == 0)
                        {
                            LogTrace(false, SteelLogOut.HeaderAdjustBrace,
                                "ブレース(名前:{0} 要素ID:{1})の補正解析線のX,Yが同一のため調整除外します。", inst.Name, inst.Id.ToString());
                            return 0;
                        }

                        // 補正基準梁を検索
                        Line beamLine;
                        // The reference beam is searched from both snapped ends and their
                        // candidate beams; if none is found, or it has no line, the brace is left
                        // as is.
                        var foundBeamId = SteelCmdBraceAdjust.FindBraceToriBeam(out beamLine, DbDoc, start, end, brId1, brId2, brIds1, brIds2);
                        if (foundBeamId != null && beamLine != null)
                        {
                            pos1 = beamLine.GetEndPoint(0);
                            pos2 = beamLine.GetEndPoint(1);
                        }
                        else
                        {
                            LogTrace(false, SteelLogOut.HeaderAdjustBrace,
                                "ブレース(名前:{0} 要素ID:{1})を補正基準とする梁が見つからないため調整除外します。", inst.Name, inst.Id.ToString());
                            return 0;
                        }

                        // 補正基準梁と垂直な座標を取得
                        XYZ braceVec = RvGeomFuncs.GetNormalVector(pos1, pos2);

                        // 補正基準梁へ垂直に補正
                        int ret = SteelCmdBraceAdjust.ProcessBrace(DbDoc, inst, braceVec);
                        if (ret != 0)
                        {
                            LogTrace(true, SteelLogOut.HeaderExportBrace,
                                "ファミリ(名前:{0} ID:{1})の補正処理に失敗しました(nRet={2})", inst.Name, inst.Id, ret);
                            return -1;
                        }
                        break;

                // Horizontal bracing is never adjusted; any usage other than brace, kicker or
                // horizontal is logged with a resource message and also left unadjusted.
                case ARDB2.StructuralInstanceUsage.HorizontalBracing:
                    break;
                default:
                    LogTrace(false, SteelLogOut.HeaderAdjustBrace,
                        Resources.DETAIL_BRACEADJUST_ERR5, inst.Name, inst.Id.ToString());
                    break;
            }

            return 0;
        }

        /// <summary>
        /// 最小の距離から、始点・終点の位置を引き締める。
        /// </summary>
        private XYZ GetAdjustAnalyticalPoint(XYZ point, bool OnGirder,
            out CrossNode node, out ElementId OnBeamId, out ElementId OnColmId,
            out List<ElementId> OnBeamIds, out List<ElementId> OnColmIds)
        {
            // The result is built in two stages. A cross-node snap comes first; then, when there
            // is no cross node or OnGirder is set, a projection onto a nearby girder or column
            // line replaces it.
            XYZ resource = point;
            OnBeamId = null;
            OnColmId = null;
            OnBeamIds = new List<ElementId>();
            OnColmIds = new List<ElementId>();

            NodeInfo axisNodeInfo = new NodeInfo();
            
            CoordId Id;
            // Uses grid lines and the framing tolerance m_dKaiMarumeAlw.
            node = m_CrossNodeMgr.FindNode(point, out Id, // IDには MarumeColumnLine  MarumeGirderLine が返る場合がある
                true, // 通芯ラインを使用する
                m_dKaiMarumeAlw, // 架構モードに応じて設定したパラメータを利用。
                false, false, null, null);
 
            if (node != null)
            {
                // A negative NodeId marks a cross point with no STB node; only its X and Y are
                // used and the input Z is kept.
                if (node.NodeId < 0)
                {
                    resource = new XYZ(node.XYZ.X, node.XYZ.Y, point.Z);
                }
                else
                {
                    // A cross node backed by an STB node contributes all three coordinates,
                    // including Z.
                    var axisNode = m_stb.GetRoot().GetModel().GetNodes().GetNode(node.NodeId);
                    resource = new XYZ(axisNode.GetX(), axisNode.GetY(), axisNode.GetZ());
                }
            }

            var result = resource;
            if (node == null | OnGirder)
            {
                // A girder found near its center wins: the original point, not the cross-node
                // snap, is projected onto that girder line.
                OnBeamId = FindGirderLine(point, true); // 芯付近のみ検索
                if (OnBeamId != null) {
                    result = GetMarumeGirderLineProjectPoint(OnBeamId, point);
                }
                else
                {
                    // With no girder near the center, the wider search only fills OnBeamIds for
                    // later beam and setback checks and does not move the point.
                    FindGirderLine(out OnBeamIds, point, false); // 範囲内を検索
                }

                OnColmId = FindColumnLine(point, true); // 芯付近のみ検索
                // A near-center column is always returned through OnColmId, but the point is
                // projected onto it only when no girder was found near the center.
                if (OnColmId != null) {
                    if (OnBeamId == null) { // 始点が梁上にない場合は、最も近い柱上の位置を取得する。
                        result = GetMarumeColumnLineProjectPoint(OnColmId, point);
                    }
                }
                else
                {
                    FindColumnLine(out OnColmIds, point, false); // 範囲内を検索
                }
            }

            // If neither member is found near the center, the cross-node position (or the input
            // point) is returned.
            return result;
        }

        /// <summary>
        /// ブレースの種類を解析線に基づいて判断する（垂直ブレースまたは水平ブレース）
        /// </summary>
        /// <param name="start">始点</param>
        /// <param name="end">終点</param>
        /// <returns>ブレースの種類</returns>
        private KIND_BRACE_CLI JudgeBraceKind(XYZ start, XYZ end)
        {
            // The horizontal extent is the smaller of the X and Y spans, so a brace is horizontal
            // only if it spreads in both plan directions by more than its rise. For (0,0,0) to
            // (3000,4000,1000): min(3000,4000)=3000 > 1000 gives HORIZONTAL_2. For (0,0,0) to
            // (6000,0,3000): min is 0, so VERTICAL_1. Ties also give VERTICAL_1.
            KIND_BRACE_CLI kbc = KIND_BRACE_CLI.Unknown_0;
            
            var tmpHori = Math.Min(Math.Abs(start.X - end.X), Math.Abs(start.Y - end.Y));
            var tmpVer = Math.Abs(start.Z - end.Z);

            if (tmpHori > tmpVer)
            {
                kbc = KIND_BRACE_CLI.HORIZONTAL_2;
            }
            else
            {
                kbc = KIND_BRACE_CLI.VERTICAL_1;
            }

            return kbc;
        }

        #endregion

        #region 通芯作成

        /// <summary>
        /// 通芯情報を作成する。
        /// </summary>
        /// <returns>true:OK false:NG</returns>
        private bool OutputAxes()
        {
            // Returns false on the first grid that cannot be added or tagged. In single-create
            // mode, both the grid manager and m_gridNodeIds are rebuilt to keep only grids with at
            // least one attached node.
            if (IsSingleCreateMode()) // 個別生成モード時、取付き節点が0件の通芯は作画対象外
            {
                m_GridMgr.ClearList();// 通芯リストの初期化

                Dictionary<RvGrid, HashSet<int>> GridNodeIds =
                    new Dictionary<RvGrid, HashSet<int>>();
                foreach (RvGrid grid in m_gridNodeIds.Keys)
                {
                    HashSet<int> NodeIds = m_gridNodeIds[grid];

                    if (NodeIds.Count() > 0)
                    {
                        m_GridMgr.AddGrid(grid);
                        GridNodeIds.Add(grid, NodeIds);
                    }
                }
                m_gridNodeIds = GridNodeIds;
            }

            // Direction indices 0 and 1 are cast to RvGrid.enDir. A direction with exactly one
            // grid gets one dummy partner; a direction with no grids gets none.
            for (int i = 0; i < 2; i++)
            {
                // グリッドを方向ごとに1つずつ追加する。
                // 1つだけの場合はダミー通芯とする。
                if (m_GridMgr.GetCount((RvGrid.enDir)i) == 1)
                {
                    // ダミー通芯線の長さは節点が1m外に位置するようにずらす
                    double offset = RvGeomFuncs.MmToFeet(m_GridMgr.GetList((RvGrid.enDir)i)
                                                          .Keys.First() + 1000.0);
                    RvGrid work = m_GridMgr.CreateDummyGrid(
                        (RvGrid.enDir)i, offset, m_dTouriMarumeAlw);
                    // Dummy grids start with no nodes but must be in m_gridNodeIds so that the
                    // loop below outputs them.
                    m_gridNodeIds.Add(work, new HashSet<int>());
                }
            } // ループ終わり

            // ダミー通芯の名前を付け直す
            m_GridMgr.RenameDummyGrid();
            foreach (RvGrid grid in m_gridNodeIds.Keys)
            {
                // 節点ID
                List<int> stbNodeIds = m_gridNodeIds[grid].ToList();

                // 通芯の種類
                double pos;
                // axisType 1 is output as an X axis, 2 as a Y axis and 0 as a diagonal axis; pos
                // is the position passed to the X/Y axis call.
                int axisType = GetAxisType(grid.Curve, out pos, false);

                // 通芯のST-Bridge上の座標
                XYZ start = grid.Curve.GetEndPoint(0);
                XYZ end = grid.Curve.GetEndPoint(1);
                // Grid endpoints are in Revit feet; the STB drawing axis takes millimetres.
                XYZ stStart = RvGeomFuncs.FeetToMm(start);
                XYZ stEnd = RvGeomFuncs.FeetToMm(end);

                int addAxisId = -1;
                string elemName = null;

                if (axisType == 1)
                {
                    // X通芯線区間図
                    m_stb.AddDrawingAxis(grid.Name, stStart.X, stStart.Y, stEnd.X, stEnd.Y);
                    addAxisId = m_stb.AddXAxis(pos, stbNodeIds, grid.Name);
                    elemName = "StbX_Axis";
                }
                else if (axisType == 2)
                {
                    // Y通芯線区間図
                    m_stb.AddDrawingAxis(grid.Name, stStart.X, stStart.Y, stEnd.X, stEnd.Y);
                    addAxisId = m_stb.AddYAxis(pos, stbNodeIds, grid.Name);
                    elemName = "StbY_Axis";
                }
                else if (axisType == 0)
                {
                    //斜め通芯を XY 通芯の代替とする
                    m_stb.AddNanameAxis(grid.Name, stStart.X, stStart.Y, stEnd.X, stEnd.Y, stbNodeIds);
                }

                // 通芯/XY通芯を追加できなかった。（斜めは除く）
                if ((axisType > 0) && (addAxisId < 0))
                {
                    LogTrace(true, SteelLogOut.HeaderExportGrid,
                        "ｸﾞﾘｯﾄﾞ要素[{0}]からST-Bridge通り要素[{1}]を追加できませんでした", grid.Name, elemName);
                    return false;
                }

                // ファミリインスタンスのIDとST-Bridgeの要素のID対応付け
                if ((elemName != null) && (!grid.bDumFlg) &&
                    (!AddExtPropElementId(elemName, addAxisId, grid.Id)))
                {
                    LogTrace(true, SteelLogOut.HeaderExportGrid,
                        "要素({0} ID:{1})の拡張属性にRevit要素ID({2})を設定できませんでした", elemName, addAxisId, grid.Id);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// T/Rで通芯に配置された節点IDをデバッグログに出力する。
        /// </summary>
        private void DumpGridNodeIds()
        {
            #region デバッグログ
            // Writes one debug line per grid, listing each node as [id](x, y, z) with coordinates
            // rounded to whole units and entries joined by commas.
            foreach (RvGrid grid in m_gridNodeIds.Keys)
            {
                double pos;
                // The axis type is computed only for the log output.
                int axisType = GetAxisType(grid.Curve, out pos, false);

                // 節点ID
                List<int> stbNodeIds = m_gridNodeIds[grid].ToList();
                string strNodeIds = "";
                foreach(int nodeId in stbNodeIds)
                {
                    var node = m_stb.GetRoot().GetModel().GetNodes().GetNode(nodeId);
                    if(strNodeIds != "")
                    {
                        strNodeIds += ",";
                    }
                    strNodeIds += string.Format("[{0}]({1:0}, {2:0}, {3:0})", nodeId, node.GetX(), node.GetY(), node.GetZ());
                }
                LogTraceDebug(SteelLogOut.HeaderExportGrid, "ｸﾞﾘｯﾄﾞ[{0}] 種類({1}) 所属節点<{2}>",
                    grid.Name, axisType, strNodeIds);
            }
            #endregion
        }

        #endregion

        #region 階
        /// <summary>
        /// 階情報を作成する。
        /// </summary>
        /// <returns>true:OK false:NG</returns>
        private bool OutputStories()
        {
            // Returns false on the first story that cannot be added or tagged. In single-create
            // mode, levels with no attached nodes are skipped.
            foreach (Level level in LevelMgr.Values) {
                long revitLevelId = level.Id.Value;
                List<int> nodeIds = m_levelNodeIds[revitLevelId].ToList();

                // 個別生成モード時、取付き節点が0件のレベルは作画対象外
                if (IsSingleCreateMode() && nodeIds.Count() <= 0) continue;

                // 階名
                string name = level.Name;

                // レベルの高さ
                double height = RvGeomFuncs.FeetToMm(level.ProjectElevation);

                // 階を追加
                int addStoryId = m_stb.AddStory(height, "GENERAL", nodeIds, name, null);

                // レベルを追加できなかった
                if (addStoryId < 0)
                {
                    LogTrace(true, SteelLogOut.HeaderExportGrid,
                        "ﾚﾍﾞﾙ[{0}]から階要素を追加できませんでした", name);
                    return false;
                }

                // レベルのrevit要素IDとst-bridgeの階要素IDを対応づける
                string elemName = "StbStory";
                if (!AddExtPropElementId(elemName, addStoryId, level.Id))
                {
                    LogTrace(true, SteelLogOut.HeaderExportGrid,
                        "要素({0} ID:{1})の拡張属性にRevit要素ID({2})を設定できませんでした", elemName, addStoryId, level.Id);
                    return false;
                }

            }

            // ダミーレベルを元に戻す
            foreach (Level level in m_DummyLevels)
            {
                // Each dummy level is deleted in its own transaction. If the delete throws, the
                // error is logged and only that transaction is rolled back, and the loop continues
                // with the next level.
                using (Transaction trans2 = new Transaction(DbDoc, "RefLevel Change Reset"))
                {
                    trans2.Start();
                    try
                    {
                        DbDoc.Delete(level.Id);
                        trans2.Commit();
                    }
                    catch (Exception e)
                    {
                        string errorText = string.Format("ダミーレベル削除処理で例外が発生しました。{0}", e.Message);
                        LogTrace(true, SteelLogOut.HeaderExportGrid, errorText);
                        trans2.RollBack();
                    }
                }
                // ダミーレベルに置き換えているレベルを再び元に戻す
                LevelMgr.SetLevel(DbDoc, 1);
            }

            return true;
        }
        #endregion

        #region SteelExportSec.cs
        /// <summary>
        /// 鉄骨選択箇所から鉄骨断面情報を作成する。（1/3）
        /// </summary>
        /// <returns>　0以上:成功</returns>
        private int StoreSecColumnS(RvTreadProgressBar prgBar)
        {
            // 二項相反部品の取得
            SteelAssemblyManager steelAssemblyManager = CreateAssemblyManager();
            // Returns 0. Columns without a mark and without an instance name get error code -2,
            // and columns without a base level get -3; both are skipped. Marks are finalised by
            // RenameFugo only after every column is registered.
            Dictionary<Element, RvSteelReadyMade> dicReadyMade;
            HashSet<ElementId> kiseiBaseElementIds = new HashSet<ElementId>();
            // Fills dicReadyMade (base element to ready-made product) and kiseiBaseElementIds,
            // which GetColumnBaseNumber uses to number the bases.
            GetBaseElement(null, null, steelAssemblyManager, out dicReadyMade, ref kiseiBaseElementIds);

            foreach (ColumnInfo info in m_selColumnInfos)
            {
                FamilyInstance inst = info.m_Inst;
                SteelColm stColm = new SteelColm(inst);
                string floor;
                string stSecBaseParentType = null;
                stStbSecBaseProductCLI stSecBaseProduct = null;
                Element[] baseElemIds = new Element[2];

                // 断面性能表の要素設定（1/3）
                KIND_COLUMN_CLI kindColm;
                if (info.m_bPost == true)
                    kindColm = KIND_COLUMN_CLI.POST_2;
                else
                    kindColm = KIND_COLUMN_CLI.COLUMN_1;

                // 符号名称
                string strFugo = stColm.GetFugo();
                // The instance name is the fallback mark when the family provides none.
                if (string.IsNullOrEmpty(strFugo))
                {
                    strFugo = inst.Name;
                }
                if (string.IsNullOrEmpty(strFugo))
                {
                    m_clSecColmMgr.SetErrCode(stColm.FamilyInstance, -2);
                    continue;
                }

                // 足元階
                Level level = stColm.GetFamilyBaseLevel();
                if(level == null)
                {
                    m_clSecColmMgr.SetErrCode(stColm.FamilyInstance, -3);
                    continue;
                }
                floor = level.Name;

                // 構造モデルの種類
                KIND_STRUCTURE_CLI kindStructure;
                // RC columns skip the base check entirely and so never receive base product data
                // or a base parent type.
                if (SteelDefine.Instance.GetModelType(stColm.FamilyInstance) ==
                    SteelDefine.ModelType.RCColumn)
                {
                    kindStructure = KIND_STRUCTURE_CLI.RC_1;
                }
                else
                {
                    kindStructure = KIND_STRUCTURE_CLI.STEEL_2;

                    // 二項相反資材配置要素に取り付いているか
                    RvSteelReadyMade readyMade = null;
                    IsOnBase(dicReadyMade, stColm, out baseElemIds[0], out baseElemIds[1]);
                    // Base data is set only when the first base element found is a FamilyInstance.
                    // The parent type is set even if no ready-made entry exists for it.
                    if (baseElemIds[0] != null && baseElemIds[0] is FamilyInstance)
                    {
                        readyMade = dicReadyMade[baseElemIds[0]];
                        if (readyMade != null)
                        {
                            FamilyInstance colmBase = (FamilyInstance)baseElemIds[0];
                            SteelColmBase steelColmBase = new SteelColmBase(colmBase);
                            stSecBaseProduct = new stStbSecBaseProductCLI();
                            // The product code is matched from the base's family name and type
                            // name.
                            readyMade.GetMatchingKey(out string code, steelColmBase.FamilyInstance.Symbol.FamilyName, steelColmBase.FamilyInstance.Name);
                            stSecBaseProduct.product_code = code;//出力ファイルのproduct_codeに出力するため追加
                            stSecBaseProduct.product_company = steelColmBase.GetMaker();

                            //ComplexAssemblyの個数が複数だった場合の分類分け
                            int beforeNum = GetColumnBaseNumber(colmBase, kiseiBaseElementIds);
                            // A found index is appended to the mark; for example, mark C1 on the
                            // base at index 2 becomes C1_2, so columns on different base types get
                            // distinct marks.
                            if (0 <= beforeNum) // index, 見つからない場合は-1
                            {
                                //基礎伏図要素は共通であるとして扱いたい
                                strFugo = string.Format("{0}_{1}", strFugo, beforeNum);
                            }
                        }
                        //readyの構造が要素タイプである場合分け（STBinstanceはSecColmBaseが入る）
                        stSecBaseParentType = BASE_TYPE_CLI.COLUMN_BASE_SECOND_PLATE_1.ToString();
                    }
                }

                m_clSecColmMgr.Set(stColm, strFugo, floor, kindColm,kindStructure, stSecBaseParentType, stSecBaseProduct, baseElemIds[0], baseElemIds[1]);

                // カウント分のゲージを進める
                if (prgBar != null) { prgBar.SubStep(); }
            }

            m_clSecColmMgr.RenameFugo();
            return 0;
        }
        #endregion // SteelExportSec.cs

        /// <summary>
        /// 柱脚家族から基礎情報に格納する。
        /// </summary>
        /// <param name="columnBase">柱脚家族</param>
        /// <param name="kiseiBase">基礎複合要素リスト</param>
        /// <returns>　0以上:複合要素Listのインデックス　-1:失敗</returns>
        private int GetColumnBaseNumber(
            FamilyInstance columnBase, HashSet<ElementId> kiseiBase)
        {
            // Returns the position of the base's type id in the set's enumeration order, or -1 if
            // it is absent. For example, with ids {A, B, C} and a base of type B, the result is 1.
            int result = -1;
            int foundNo = 0; //複数存在する基礎伏図要素のIndex
            foreach (ElementId elemId in kiseiBase)
            {
                if (columnBase.Symbol.Id == elemId)
                {
                    result = foundNo; //見つかったらResultにIndex代入
                    break;
                }
                foundNo++;
            }
            return result;
        }
    }
}
