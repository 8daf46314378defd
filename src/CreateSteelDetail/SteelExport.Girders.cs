/*
 * Exports Revit framing members into the STB model held in m_stb. ProcessGirder first looks up the
 * girder or column each end rests on in m_girderDic and m_columnDic. It then asks FindGirderNode
 * for an STB node at each end, gathers rotation, offsets, releases, haunch, pin and stud values,
 * and adds a beam or girder. Members resting on something not yet exported are deferred (return 0)
 * until a call with bLast set, and each exported member is registered in m_girderDic so that later
 * members can resolve against it. The remaining helpers find which registered member's analytical
 * line passes through a point, and ProcessBraces drives ProcessBrace over a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using RvCommon;
using RvGeom;
using Autodesk.Revit.Attributes;
using System.Security.Cryptography;
using Autodesk.Revit.DB.Structure;
using System.Security.AccessControl;
using Autodesk.Revit.ApplicationServices;

namespace CreateSteelDetail
{
    /// <summary>
    /// エクスポート
    /// </summary>
    partial class SteelExport : SteelCommandBase, IDisposable
    {
        #region "梁入力"

        /// <summary>
        /// 梁をSTBに対して設定
        /// </summary>
        /// <param name="info">梁情報</param>
        /// <param name="bLast">最後のデータか否かのフラグ。スラブや孫梁のために設定</param>
        /// <returns>0以上：成功</returns>
        private int ProcessGirder(GirderInfo info, bool bLast)
        {
            // The instance is wrapped in SteelGirder, which supplies the rotation, offsets,
            // releases, haunch, joint and stud values read further down.
            FamilyInstance inst = info.m_Inst;
            SteelGirder var = new SteelGirder(inst);

            int rc = 0;
            // Both arrays are indexed by end (0 = start, 1 = end) and hold a support only when
            // that supporting member has already been exported and registered.
            GirderInfo[] OnGirder = new GirderInfo[2];
            ColumnInfo[] OnColumn = new ColumnInfo[2];
            for (int nCnt = 0; nCnt < 2; ++nCnt)
            {
                // A beam id takes precedence: the column branch is reached only when the end has
                // no supporting beam id, and it also needs m_bOnColumnFlg.
                ElementId OnBeamId = info.m_SE[nCnt].m_nOnBeamElmId;
                ElementId OnColumnId = info.m_SE[nCnt].m_nOnColumnElmId;
                if (OnBeamId != null)
                {
                    // If the supporting girder is not registered yet and this is not the last
                    // pass, the member is deferred with 0 so a later call can retry; on the last
                    // pass the end continues with no support.
                    if (m_girderDic.ContainsKey(OnBeamId) == true)
                    {
                        OnGirder[nCnt] = m_girderDic[OnBeamId];
                    }
                    else if (bLast == false)
                    {
                        //本設定処理でスキップ。最後の梁で残りを設定
                        return 0;
                    }
                }
                else if (OnColumnId != null && info.m_SE[nCnt].m_bOnColumnFlg == true)
                {
                    // Same deferral rule as for girders, applied to the column dictionary.
                    if (m_columnDic.ContainsKey(OnColumnId) == true)
                    {
                        OnColumn[nCnt] = m_columnDic[OnColumnId];
                    }
                    else if (bLast == false)
                    {
                        //本設定処理でスキップ。最後の梁で残りを設定
                        return 0;
                    }
                }
            }

            NodeInfo[] node = new NodeInfo[2];
            // Order picks which end is resolved first; -1 keeps the plain 0-then-1 order. Column
            // asymmetry is tested before girder asymmetry, so a column at one end and girders at
            // both ends still gives a column-based order. Example: OnColumn[0] set and OnColumn[1]
            // null gives Order 0.
            int Order = -1;
            if (NodeOnSolidLine == true)
            {
                //実線基準の場合
                if (OnColumn[0] != null && OnColumn[1] == null)
                {
                    Order = 0;
                }
                else if (OnColumn[0] == null && OnColumn[1] != null)
                {
                    Order = 1;
                }
                else if (OnGirder[0] != null && OnGirder[1] == null)
                {
                    Order = 0;
                }
                else if (OnGirder[0] == null && OnGirder[1] != null)
                {
                    Order = 1;
                }
            }

            // Primary is the end resolved second: Order 0 gives Primary 1, Order 1 gives Primary
            // 0, and -1 means neither end is handled as secondary.
            int Primary = 0;
            switch (Order)
            {
                case 0:
                    Primary = 1;
                    break;

                case 1:
                    Primary = 0;
                    break;

                default:
                    Primary = -1;
                    break;
            }

            // When Order is 1, end 1 is resolved before end 0. The end equal to Primary is treated
            // as secondary, and a secondary end projects through the other end's node, so that
            // other end must already have its node.
            for (int nCnt = 0; nCnt < 2; ++nCnt)
            {
                // With Order 1 the loop visits nPos 1 then 0; otherwise it visits 0 then 1.
                int nPos = nCnt;
                if(Order == 1)
                {
                    nPos = 1 - nCnt;
                }

                // Except when it returns null, FindGirderNode stores the node in
                // info.m_SE[nPos].m_NodeInfo as well as returning it. That stored value is what
                // the secondary call for the other end reads.
                node[nPos] = FindGirderNode(ref info, nPos, OnGirder[nPos], OnColumn[nPos], ((nPos == Primary) ? true : false));
            }

            // A missing node or a negative node id on either end rejects the member with -1 before
            // it is added, although nodes created or edited during the lookups remain in m_stb.
            if (node[0] == null || node[1] == null || node[0].m_NodeId < 0 || node[1].m_NodeId < 0)
            {
                return -1;
            }

            // Both ends landed on the same node. Only when both are NOGRID kinds is one end
            // re-resolved; any other combination rejects the member with -10.
            if (node[0].m_NodeId == node[1].m_NodeId)
            {
                bool bCreateNode = true;
                if (node[0].m_Kind == KIND_NODE_CLI.NOGRID && node[1].m_Kind == KIND_NODE_CLI.NOGRID)
                {
                    LogTrace(false, SteelLogOut.HeaderExportBeam, "ファミリ(名前:{0} ID{1})の始終点が同一節点に丸められているので、新しく節点を作成します", inst.Name, inst.Id);
                    // len holds, per end, how far the chosen node lies from that end's original
                    // point in mm.
                    double[] len = new double[2];
                    for (int nCnt = 0; nCnt < 2; ++nCnt)
                    {
                        len[nCnt] = node[nCnt].m_Point.DistanceTo(info.m_SE[nCnt].m_XYZMM);
                    }
                    // The end whose node moved farther is re-resolved, and a tie picks end 1.
                    // Example: len = {5, 40} gives order 1, so end 1 is redone.
                    int order = (len[0] <= len[1]) ? 1 : 0;

                    // bSkipOnGrid = true skips the GetMatchNodeInfo lookup and the FindGridNodeEx
                    // scan, pushing FindGirderNode toward creating a node.
                    node[order] = FindGirderNode(ref info, order, OnGirder[order], OnColumn[order], (order == Primary), true);

                    // If the retry produced a different node, bCreateNode is cleared and export
                    // continues; otherwise the member is rejected.
                    if (node[0].m_NodeId != node[1].m_NodeId)
                    {
                        bCreateNode = false;
                    }
                }

                if (bCreateNode == true)
                {
                    LogTrace(true, SteelLogOut.HeaderExportBeam, "ファミリ(名前:{0} ID{1})の始終点が同一節点となるので、出力の対象外とします", inst.Name, inst.Id);
                    return -10;
                }
            }

            // For each end, the hub id of the associated analytical element maps to that end's
            // node id. The first node recorded for a hub is kept and later ones are ignored. These
            // entries are written before any end swap below.
            for (int nCnt = 0; nCnt < 2; ++nCnt)
            {
                ElementId nOriginalElmId;
                ElementId aid = AnalyticalMgr.GetAssociatedElementId(info.m_Inst.Id);
                if (m_SteelAnalysisMgr.GetHubId(aid, nCnt, out nOriginalElmId) == 0)
                {
                    if (m_LinkTarget.ContainsKey(nOriginalElmId) == false)
                    {
                        m_LinkTarget.Add(nOriginalElmId, node[nCnt].m_NodeId);
                    }
                }
            }

            // A NaN rotation aborts with -4.
            double rotate = var.GetRotate();
            if (double.IsNaN(rotate) == true)
            {
                LogTrace(true, SteelLogOut.HeaderExportColm, "ファミリ(名前:{0} ID{1})の回転角度を取得できませんでした", inst.Name, inst.Id);
                return -4;
            }

            // Y/Z offsets come from the instance in feet and are converted to mm.
            double offsetY = RvGeomFuncs.FeetToMm(var.GetParamYOffset());
            double offsetZ = RvGeomFuncs.FeetToMm(var.GetParamZOffset());

            // offsetXYZ is a [end, axis] table of offsets between the solid justification line and
            // the two node points; a null result aborts with -5.
            double[,] offsetXYZ = GetSolidJustificationLineOffset(info.m_SolidLine, node[0].m_Point, node[1].m_Point);
            if (offsetXYZ == null)
            {
                LogTrace(true, SteelLogOut.HeaderExportBeam, "ファミリ(名前:{0} ID{1})のオフセット情報を取得できませんでした", inst.Name, inst.Id);
                return -5;
            }

            //Local変数の初期化
            string strStart = null;
            string strEnd = null;

            // A false return aborts with -6. Either string may come back null, and the next steps
            // handle that.
            if (var.GetGirderRelease(out strStart,out strEnd) == false)
            {
                LogTrace(true, SteelLogOut.HeaderExportBeam, "ファミリ(名前:{0} ID{1})の解析線から始端条件・終端条件を取得できませんでした", inst.Name, inst.Id);
                return -6;
            }

            //ラッパーの設定では、梁だけ納まりだが、Fix以外を設定
            if (strStart == null && 0 <= info.m_SE[0].m_nAttach)
            {
                // A missing start condition becomes FIX when the start end is attached (m_nAttach
                // >= 0); an unattached end keeps null.
                strStart = KIND_CONDITION_CLI.FIX.ToString();
            }

            if (strEnd == null && 0 <= info.m_SE[1].m_nAttach)
            {
                strEnd = KIND_CONDITION_CLI.FIX.ToString();
            }

            //ハンチ
            string strTypeV = null;
            string strTypeH = null;
            string strKindVStart = null;
            string strKindVEnd = null;

            double dHaunchLengthStart = 0;
            double dHaunchLengthEnd = 0;

            // GetHaunchPos returns bit flags: bit 0x01 marks a start haunch and 0x02 an end
            // haunch, so 3 means both. When it is non-positive, every haunch string stays null.
            bool bHaunchHUseCol0;
            bool bHaunchHUseCol1;
            int nHaunchRet = var.GetHaunchPos(out dHaunchLengthStart, out dHaunchLengthEnd, out bHaunchHUseCol0, out bHaunchHUseCol1);

            if (0 < nHaunchRet)
            {
                strTypeH = CCalStbConstCLI.STB_TYPE_HAUNCH_H_BOTH_CLI;
                strTypeV = CCalStbConstCLI.STB_TYPE_HAUNCH_V_BOTTOM_CLI;

                if ((nHaunchRet & 0x01) != 0)
                {
                    strKindVStart = CCalStbConstCLI.STB_KIND_HAUNCH_SLOPE_CLI;
                    // Lengths are converted from feet to mm only for the flagged ends.
                    dHaunchLengthStart = RvGeomFuncs.FeetToMm(dHaunchLengthStart);
                }

                if ((nHaunchRet & 0x02) != 0)
                {
                    strKindVEnd = CCalStbConstCLI.STB_KIND_HAUNCH_SLOPE_CLI;
                    dHaunchLengthEnd = RvGeomFuncs.FeetToMm(dHaunchLengthEnd);
                }
            }

            //ピン位置
            int PinStartPos = 0;
            int PinEndPos = 0;
            // double.MinValue marks "no pin length". Real values are fetched only for H-section
            // frames.
            double StartLengthXX = double.MinValue;
            double EndLengthXX = double.MinValue;
            if (var.IsStructuralFrameH() == true)
            {
                var.GetJointDist(out PinStartPos, out PinEndPos, out StartLengthXX, out EndLengthXX, true);
            }

            //取り付き
            double StartDistanceA, StartDistanceB, EndDistanceA, EndDistanceB;
            int StudID;

            // Stud and attachment distances for both ends, plus a stud id, are passed unchanged
            // into the Add call.
            var.GetStudParameter(out StartDistanceA, out StartDistanceB, out EndDistanceA, out EndDistanceB, out StudID);

            //梁のS断面
            int SteelBeamS = FindSecBeamS(var, info.m_bBeam);
            // A negative section index means no S steel section was resolved; the member is
            // skipped with -7 and logged only at debug level.
            if (SteelBeamS < 0)
            {
                LogTraceDebug(SteelLogOut.HeaderExportBeam, "ファミリ(名前:{0} ID{1})のS梁鉄骨断面の定義を取得できませんでした", inst.Name, inst.Id);
                return -7;
            }

            SteelDefine.FamilyDefine fm = SteelDefine.Instance.GetFamilyDefine(inst);
            // JudgeReverse may adjust rotate through ref. When it reports a reversal, every
            // end-specific value (nodes, releases, haunch lengths and kinds, pin lengths and each
            // axis of the offset rows) is swapped so start and end follow the reversed direction.
            if(JudgeReverse(inst, fm, ref rotate) == true)
            {
                RvCommonFuncs.Swap(ref node[0], ref node[1]);
                RvCommonFuncs.Swap(ref strStart, ref strEnd);
                RvCommonFuncs.Swap(ref dHaunchLengthStart, ref dHaunchLengthEnd);
                RvCommonFuncs.Swap(ref StartLengthXX, ref EndLengthXX);
                RvCommonFuncs.Swap(ref strKindVStart, ref strKindVEnd);
                for (int i = 0; i < 3; ++i)
                {
                    RvCommonFuncs.Swap(ref offsetXYZ[0, i], ref offsetXYZ[1, i]);

                }
            }

            // The rotation is converted to STB form after the possible reversal, so the adjusted
            // angle is the one written.
            double rotateStb = ConvStbRotate(rotate);

            int nBeamMemberID = -1;

            // FuncName and strStb are used for the failure log and the extended-property element
            // name, so they must match the Add call chosen below.
            string FuncName = "AddGirder";
            string strStb = "StbGirder";

            // m_bBeam selects AddBeam/StbBeam instead of AddGirder/StbGirder. Both calls take
            // identical arguments, including four double.MinValue and four null values left unset.
            if (info.m_bBeam == true)
            {
                FuncName = "AddBeam";
                strStb = "StbBeam";
                nBeamMemberID = m_stb.AddBeam(
                    inst.Name,
                    node[0].m_NodeId,
                    node[1].m_NodeId,
                    rotateStb,
                    SteelBeamS,
                    KIND_STRUCTURE_CLI.S.ToString(),
                    false,
                    offsetY,
                    offsetZ,
                    offsetXYZ[0, 0],
                    offsetXYZ[0, 1],
                    offsetXYZ[0, 2],
                    offsetXYZ[1, 0],
                    offsetXYZ[1, 1],
                    offsetXYZ[1, 2],
                    double.MinValue,
                    double.MinValue,
                    double.MinValue,
                    double.MinValue,
                    strStart,
                    strEnd,
                    dHaunchLengthStart,
                    dHaunchLengthEnd,
                    StartLengthXX,
                    EndLengthXX,
                    strKindVStart,
                    strKindVEnd,
                    strTypeH,
                    strTypeV,
                    null,
                    null,
                    null,
                    null,
                    StartDistanceA,
                    StartDistanceB,
                    EndDistanceA,
                    EndDistanceB,
                    StudID
                );
            }
            else
            {
                nBeamMemberID = m_stb.AddGirder(
                    inst.Name,
                    node[0].m_NodeId,
                    node[1].m_NodeId,
                    rotateStb,
                    SteelBeamS,
                    KIND_STRUCTURE_CLI.S.ToString(),
                    false,
                    offsetY,
                    offsetZ,
                    offsetXYZ[0, 0],
                    offsetXYZ[0, 1],
                    offsetXYZ[0, 2],
                    offsetXYZ[1, 0],
                    offsetXYZ[1, 1],
                    offsetXYZ[1, 2],
                    double.MinValue,
                    double.MinValue,
                    double.MinValue,
                    double.MinValue,
                    strStart,
                    strEnd,
                    dHaunchLengthStart,
                    dHaunchLengthEnd,
                    StartLengthXX,
                    EndLengthXX,
                    strKindVStart,
                    strKindVEnd,
                    strTypeH,
                    strTypeV,
                    null,
                    null,
                    null,
                    null,
                    StartDistanceA,
                    StartDistanceB,
                    EndDistanceA,
                    EndDistanceB,
                    StudID
                );
            }

            // A negative member id from m_stb aborts with -8.
            if (nBeamMemberID < 0)
            {
                LogTrace(true, SteelLogOut.HeaderExportBeam, "ファミリ(名前:{0} ID{1})の{2}に失敗", inst.Name, inst.Id, FuncName);
                return -8;
            }

            // This links the new STB member to the Revit element id; failure returns -9 after the
            // member has already been added.
            if (AddExtPropElementId(
                strStb,
                nBeamMemberID,
                inst.Id) == false)
            {
                LogTrace(true, SteelLogOut.HeaderExportBeam, "要素({0} ID:{1})の拡張属性にRevit要素ID({2})を設定できませんでした", strStb, nBeamMemberID, inst.Id);
                return -9;
            }

            bool bGirderMarumeSameLine = true;
            // CreateBoundLine reports through the ref flag whether the rounded nodes form a usable
            // line. Only then is the member registered, with its STB id and rounded line, so
            // members resting on it can resolve. Dictionary.Add throws if inst.Id is already
            // present, so a member must not be exported twice.
            Line MarumeLine = RvGeom.RvGeomFuncs.CreateBoundLine(ref bGirderMarumeSameLine, node[0].m_Point, node[1].m_Point);
            if (bGirderMarumeSameLine == true)
            {
                info.m_StbId = nBeamMemberID;
                info.m_MarumeLine = MarumeLine;
                m_girderDic.Add(inst.Id, info);
            }

            // Return codes: 1 added, 0 deferred, negative values for the failure reasons above.
            return 1;
        }

        /// <summary>
        /// 梁を出力する節点を取得
        /// </summary>
        /// <param name="OnBeamInfo">乗っていた梁情報</param>
        /// <param name="nSE">始終端ID</param>
        /// <param name="bSecondary">二次処理か？</param>
        /// <returns></returns>
        private NodeInfo FindGirderNode(ref GirderInfo info, int nSE ,GirderInfo OnBeamInfo, ColumnInfo OnColumnInfo, 
            bool bSecondary = false,
            bool bSkipOnGrid = false)
        {
            NodeInfo Node = null;
            // Zcons is the level constraint for a new or matched node; it starts as the member's
            // own level.
            Level Zcons = info.m_Level;
            //かつ、いずれかの通りに一致したか否かのフラグ
            bool bGridMatch = false;

            // Middle members drop the level constraint and set bGridMatch, which later bypasses
            // the grid scan and is passed to AddStbNodeKindOther.
            if (info.m_bMiddle == true)
            {
                Zcons = null;
                bGridMatch = true;
            }

            if (OnBeamInfo != null)
            {
                // m_nOnBeamOnPnt names which end of the supporting girder this end sits on. That
                // end's node is reused and marked NORMAL with the supporting girder's STB id,
                // before any panel-zone or matching logic runs.
                if(info.m_SE[nSE].m_nOnBeamOnPnt != -1)
                {
                    //梁上に乗っていた。梁の丸め始終点を再利用(設定する階は上下フリー)
                    Node = OnBeamInfo.m_SE[info.m_SE[nSE].m_nOnBeamOnPnt].m_NodeInfo;
                    m_stb.EditNode(Node.m_NodeId, KIND_NODE_CLI.NORMAL.ToString(), OnBeamInfo.m_StbId);

                    info.m_SE[nSE].m_NodeInfo = Node;
                    return Node;
                }
            }

            XYZ nodeXYZ;
            // In panel-zone mode, an end with a joint reuses the joint's node. An end without one
            // takes its XY from the member and its Z from the other end's joint. If neither end
            // has a joint, null is returned and ProcessGirder rejects the member.
            bool bCheckHeightEnter = (ImportProcessMode == SteelImport.enProcessMode.SingleCreatePanelZone);
            if (bCheckHeightEnter == true)
            {
                if (info.m_SE[nSE].m_JointForPanelZone == null)
                {
                    if (info.m_SE[1 - nSE].m_JointForPanelZone == null)
                    {
                        return null;
                    }

                    XYZ PT0 = info.m_SE[nSE].m_XYZMM;
                    XYZ PTx = info.m_SE[1 - nSE].m_JointForPanelZone.m_NodeInfo.m_Point;

                    // Example: an end point of (1000, 2000, 3050) with the other joint at Z 3000
                    // gives (1000, 2000, 3000).
                    nodeXYZ = new XYZ(PT0.X, PT0.Y, PTx.Z);
                }
                else
                {
                    info.m_SE[nSE].m_NodeInfo = info.m_SE[nSE].m_JointForPanelZone.m_NodeInfo;
                    return info.m_SE[nSE].m_NodeInfo;
                }
            }
            else
            {
                // Outside panel-zone mode the raw end point in mm is used.
                nodeXYZ = info.m_SE[nSE].m_XYZMM;
            }

            if(bSkipOnGrid == false)
            {
                // The level is passed to the matching lookup only when OptionLevelPriority is set;
                // otherwise it matches by position alone.
                Node = GetMatchNodeInfo(nodeXYZ, (OptionLevelPriority == true) ? Zcons : null);
                if (Node != null)
                {
                    info.m_SE[nSE].m_NodeInfo = Node;
                    return Node;
                }
            }

            //該当する通り芯がない場合は作成する

            //丸めエッジにいない場合は、横方向に補正

            Node = new NodeInfo();

            // Under the solid-line basis, nodeXYZ is moved onto the projecting line or onto its
            // support; no node is created here.
            if (NodeOnSolidLine == true)
            {
                //実線基準

                //実線Lineに射影
                Line ProjectingLine = (info.m_NodeProjectingLine == null) ? info.m_SolidLine : info.m_NodeProjectingLine;
                // A secondary end re-anchors the projecting line through the other end's
                // already-stored node, keeping the same direction. This needs ProcessGirder's
                // order to have resolved that end first.
                if (bSecondary == true)
                {
                    //二次処理
                    ProjectingLine = Line.CreateUnbound(info.m_SE[1 - nSE].m_NodeInfo.m_Point, ProjectingLine.Direction);
                }

                // When the member rests on a girder, the new point is where the supporting
                // girder's rounded segment crosses the vertical plane containing the projecting
                // line.
                if (OnBeamInfo != null)
                {
                    Line MaruemGirderLine = RvGeomFuncs.CreateBoundLine(OnBeamInfo.m_SE[0].m_NodeInfo.m_Point, OnBeamInfo.m_SE[1].m_NodeInfo.m_Point);
                    if(MaruemGirderLine != null)
                    {
                        XYZ Z = new XYZ(0, 0, 1);
                        // A vertical projecting line (|dot with Z| = 1) is skipped, since crossing
                        // it with Z would give no plane normal.
                        if (RvGeomFuncs.CompareDouble(Math.Abs(ProjectingLine.Direction.DotProduct(Z)), 1) != 0)
                        {
                            //垂直に潰れていない
                            //梁Vector Cross 実線の梁Vector 方向のLineでIntersect
                            XYZ planeVector = ProjectingLine.Direction.CrossProduct(Z);
                            // The plane normal is direction × Z, which is horizontal, so the plane
                            // is vertical and contains the projecting line.
                            XYZ planeOrigin = ProjectingLine.Origin;
                            double lineVector = RvGeomFuncs.AlwVec;

                            XYZ IsectPos = RvGeomFuncs.GetPlaneLineIntersect(planeVector, planeOrigin, MaruemGirderLine, lineVector);
                            if (IsectPos != null)
                            {
                                nodeXYZ = IsectPos;
                            }
                        }
                    }
                }
                else if (OnColumnInfo != null)
                {
                    // When the member rests on a column, the point on the column's rounded segment
                    // nearest to the projecting line is taken, with a 1e-6 tolerance. If no
                    // nearest pair is found, nodeXYZ is kept.
                    Line MaruemColmLine = RvGeomFuncs.CreateBoundLine(OnColumnInfo.m_SE[0].m_NodeInfo.m_Point, OnColumnInfo.m_SE[1].m_NodeInfo.m_Point);
                    if (MaruemColmLine != null)
                    {
                        XYZ pntOnProjecting; 
                        XYZ pntOnManualColmn;
                        if (RvGeomFuncs.Get2LineNearestPoint(
                            ProjectingLine, MaruemColmLine,
                            out pntOnProjecting, out pntOnManualColmn, 1.0e-6f) == true)
                        {
                            //最短点を取得
                            nodeXYZ = pntOnManualColmn;
                        }
                    }
                }
                else
                {
                    //独立したコントロール梁同士の場合はIntersect
                    XYZ planeVector = ProjectingLine.Direction;
                    // The plane is perpendicular to the projecting line and passes through the
                    // current point, so the intersection is the point's foot on the line. Example:
                    // line along X through y=0 and point (500, 30, 0) gives (500, 0, 0).
                    XYZ planeOrigin = nodeXYZ;
                    double lineVector = RvGeomFuncs.AlwVec;

                    XYZ IsectPos = RvGeomFuncs.GetPlaneLineIntersect(planeVector, planeOrigin, ProjectingLine, lineVector);
                    if (IsectPos != null)
                    {
                        nodeXYZ = IsectPos;
                    }
                }
            }

            //解析線を考慮した点と押せないか？
            bool bColmConnect = (0 <= info.m_SE[nSE].m_nAttach) ? true : false;

            // A new node on a supporting girder is snapped to nearby grids, limited by that
            // girder's end nodes. Middle members get no level. Otherwise the girder's level is
            // used when both its nodes share one, and in other cases Zcons keeps the member's
            // level.
            if (OnBeamInfo != null)
            {
                //階を検索
                NodeInfo Node0, Node1;
                Node0 = OnBeamInfo.m_SE[0].m_NodeInfo;
                Node1 = OnBeamInfo.m_SE[1].m_NodeInfo;

                RvGrid XGrid0 = null;
                RvGrid XGrid1 = null;
                HashSet<RvGrid> XGridSet = new HashSet<RvGrid>();
                GetNearGrids(nodeXYZ, 
                    ref XGrid0, ref XGrid1, ref XGridSet,
                    true, Node0, Node1);

                if (bGridMatch == true)
                {
                    Zcons = null;
                }
                else
                {
                    if (Node0.m_Level == Node1.m_Level)
                    {
                        Zcons = Node0.m_Level;
                    }
                }

                //節点追加
                Node = AddStbNode(nodeXYZ, KIND_NODE_CLI.NORMAL,
                    XGrid0, XGrid1, Zcons, XGridSet, OnBeamInfo.m_StbId);

                // The node is tied to the supporting girder's STB id.
                info.m_SE[nSE].m_NodeInfo = Node;

                return Node;
            }

            if (OnColumnInfo != null)
            {
                if (info.m_SE[nSE].m_bOnColumnFlg == true)
                {
                    // A POST node is created with no level when level priority is off and no level
                    // lies within m_dKaiMarumeAlw of Z, or when level priority is on and the
                    // member is a beam. Otherwise control falls through to the later cases.
                    if (
                        (OptionLevelPriority == false && LevelMgr.GetNearLevel(nodeXYZ.Z, m_dKaiMarumeAlw) == null)
                        || 
                        (OptionLevelPriority == true && info.m_bBeam == true)
                       )
                    {
                        Zcons = null;

                        NodeInfo Node0, Node1;
                        Node0 = OnColumnInfo.m_SE[0].m_NodeInfo;
                        Node1 = OnColumnInfo.m_SE[1].m_NodeInfo;

                        RvGrid XGrid0 = null;
                        RvGrid XGrid1 = null;
                        HashSet<RvGrid> XGridSet = new HashSet<RvGrid>();

                        GetNearGrids(nodeXYZ,
                            ref XGrid0, ref XGrid1, ref XGridSet,
                            true, Node0, Node1);

                        //節点追加
                        Node = AddStbNode(nodeXYZ, KIND_NODE_CLI.POST,
                            XGrid0, XGrid1, Zcons, XGridSet, OnColumnInfo.m_StbId);

                        info.m_SE[nSE].m_NodeInfo = Node;

                        return Node;
                    }
                }
            }

            // An unattached end with a registered nearby column borrows one grid from the column
            // node nearest the point, chosen by the member's horizontal direction.
            if (bColmConnect == false)
            {
                ElementId OnColumnId = info.m_nonAttachColumnId;

                if (OnColumnId != null)
                {
                    if (m_columnDic.ContainsKey(OnColumnId) == true)
                    {
                        NodeInfo ColumnNode = m_columnDic[OnColumnId].GetNearNodeInfo(nodeXYZ);

                        RvGrid XGrid0 = null;
                        RvGrid XGrid1 = null;
                        HashSet<RvGrid> XGridSet = new HashSet<RvGrid>();

                        //接続されていない時は梁の向きに従う
                        XYZ InfoVec = new XYZ(info.m_Vec.X, info.m_Vec.Y, 0);
                        // Only the plan direction decides the axis, so Z is dropped before
                        // normalising.
                        InfoVec = InfoVec.Normalize();

                        int nAxisType = GetAxisType(InfoVec);

                        // Axis type 2 copies the column node's m_YGrid into XGrid1 and type 1
                        // copies its m_XGrid into XGrid0. Any other value leaves both to
                        // GetNearGrids.
                        if (nAxisType == 2)
                        {
                            //X-Axisに近い場合はX軸を設定する
                            if (ColumnNode != null)
                            {
                                XGrid1 = ColumnNode.m_YGrid;
                            }
                        }
                        else if (nAxisType == 1)
                        {
                            //Y-Axisに近い場合はY軸を設定する
                            if (ColumnNode != null)
                            {
                                XGrid0 = ColumnNode.m_XGrid;
                            }
                        }

                        GetNearGrids(nodeXYZ, ref XGrid0, ref XGrid1, ref XGridSet,
                            true, null, null);

                        // With no level so far, the nearest level within m_dKaiMarumeAlw is
                        // attached unless OptionGirderUseLevelAlw is NoUse.
                        if (Zcons == null)
                        {
                            //撤去ループ処理で異なるフロアの梁が残ることもある。
                            //また実際にそういう設計の場合あるので、フロア情報が存在しない場合はフロア情報を付ける
                            if (OptionGirderUseLevelAlw != SteelDetailOption.enGirderUseLevelAlw.NoUse)
                            {
                                Zcons = LevelMgr.GetNearLevel(nodeXYZ.Z, m_dKaiMarumeAlw);
                            }
                        }

                        //節点追加
                        Node = AddStbNode(nodeXYZ, KIND_NODE_CLI.GIRDER,
                            XGrid0, XGrid1, Zcons, XGridSet, int.MinValue);

                        // This GIRDER node is added with int.MinValue as its owning member id.
                        info.m_SE[nSE].m_NodeInfo = Node;

                        return Node;
                    }
                }
            }

            // The grid-only scan is skipped on the retry from ProcessGirder and for middle
            // members.
            if (bSkipOnGrid == false && bGridMatch == false)
            {
                //Gridだけでと節点を探し、なければ作成する
                bool bScanFlag = false;

                // Scanning is enabled only for an end attached to a non-post column on a member
                // that is not middle.
                if (bColmConnect == true && OnColumnInfo != null && !OnColumnInfo.m_bPost)
                {
                    if (info.m_bMiddle == false)
                    {
                        bScanFlag = true;
                    }
                }

                //Xyのみ
                XYZ ScanXYZ = new XYZ(nodeXYZ.X, nodeXYZ.Y, nodeXYZ.Z);

                // Example: with level priority and a level at 10 ft elevation, the scan point's Z
                // becomes about 3048 mm while X and Y stay the same.
                if (OptionLevelPriority == true && Zcons != null)
                {
                    ScanXYZ = new XYZ(nodeXYZ.X, nodeXYZ.Y, RvGeomFuncs.FeetToMm(Zcons.ProjectElevation));
                }

                // The level is ignored for the scan when OptionGirderUseLevelAlw is NoUse.
                Level ZconsTemp = (OptionGirderUseLevelAlw == SteelDetailOption.enGirderUseLevelAlw.NoUse) ? null : Zcons;

                Node = FindGridNodeEx(nodeXYZ, true, bScanFlag, true, false, ScanXYZ, ZconsTemp);
                // FindGridNodeEx returns a node object whose negative id means nothing was found,
                // which then falls through to the last resort.
                if (0 <= Node.m_NodeId)
                {
                    info.m_SE[nSE].m_NodeInfo = Node;
                    return Node;
                }
            }

            // Last resort: a node of the "other" kind is created from the point, the current level
            // and the middle flag.
            Node = AddStbNodeKindOther(nodeXYZ, Zcons, bGridMatch);

            info.m_SE[nSE].m_NodeInfo = Node;

            return Node;
        }

        /// <summary>
        /// 乗った梁のうち丸められたLineにどういう影響を持つか
        /// </summary>
        /// <param name="OnBeamId">乗っかった梁ID</param>
        /// <param name="point">節点</param>
        /// <returns>点</returns>
        private XYZ GetMarumeGirderLineProjectPoint(ElementId OnBeamId, XYZ point)
        {
            // The indexer throws if OnBeamId is not registered, so callers must pass an id already
            // present in m_girderDic.
            Line Line = m_girderDic[OnBeamId].m_MarumeLine;

            // The result is the nearest point on the rounded line.
            IntersectionResult result = Line.Project(point);

            return result.XYZPoint;
        }

        /// <summary>
        /// 丸められた始終ラインのうちどの梁の線上にあるかを探す
        /// </summary>
        /// <param name="point">探す点</param>
        /// <param name="bWithoutEdge">始終点を除く</param>
        /// <returns>見つかったID</returns>
        private ElementId FindGirderLine(XYZ point, bool bWithoutEdge = true)
        {
            //最初に見つかったものを優先利用

            ElementId OnBeam = null; //乗った梁
            // The test uses each girder's m_AnalyticalLine within AlwAnalysis. The first hit in
            // dictionary enumeration order wins, and by default endpoints are excluded.
            foreach (ElementId id in m_girderDic.Keys)
            {
                if(RvGeomFuncs.IsLineOnPoint(
                    m_girderDic[id].m_AnalyticalLine,
                    point, RvGeomFuncs.AlwAnalysis, bWithoutEdge) == true)
                {
                    OnBeam = id;
                    break;
                }
            }

            return OnBeam;
        }

        /// <summary>
        /// 丸められた始終ラインのうちどの梁の線上にあるかを探す
        /// </summary>
        /// <param name="OnIds">見つかったIDリスト</param>
        /// <param name="point">探す点</param>
        /// <param name="bWithoutEdge">始終点を除く</param>
        /// <returns>見つかったID</returns>
        private int FindGirderLine(out List<ElementId> OnIds, XYZ point, bool bWithoutEdge = true)
        {
            // Unlike the single-result overload, every girder whose analytical line contains the
            // point is collected; the return value is their count, and 0 means none.
            OnIds = new List<ElementId>();

            foreach (ElementId id in m_girderDic.Keys)
            {
                if (RvGeomFuncs.IsLineOnPoint(
                    m_girderDic[id].m_AnalyticalLine,
                    point, RvGeomFuncs.AlwAnalysis, bWithoutEdge) == true)
                {
                    OnIds.Add(id);
                }
            }

            return OnIds.Count();
        }
        #endregion

        #region "柱入力"

        /// <summary>
        /// 乗った柱のうち丸められたLineにどういう影響を持つか
        /// </summary>
        /// <param name="OnColmId">乗っかった柱ID</param>
        /// <param name="point">点</param>
        /// <returns>点</returns>
        private XYZ GetMarumeColumnLineProjectPoint(ElementId OnColmId, XYZ point)
        {
            // A column without a rounded line leaves the point unchanged.
            Line Line = m_columnDic[OnColmId].m_Line;
            if(Line == null)
            {
                return point;
            }

            IntersectionResult result = Line.Project(point);

            return result.XYZPoint;
        }

        /// <summary>
        /// 丸められた始終ラインのうちどの柱の線上にあるかを探す
        /// </summary>
        /// <param name="point">探す点</param>
        /// <param name="bWithoutEdge">始終点を除く</param>
        /// <returns>見つかったID</returns>
        private ElementId FindColumnLine(XYZ point, bool bWithoutEdge = false)
        {
            //最初に見つかったものを優先利用

            ElementId OnColm = null; //乗った柱

            // A null column dictionary yields null. Endpoints count by default here, unlike the
            // girder search.
            if (m_columnDic != null)
            {
                foreach (ElementId id in m_columnDic.Keys)
                {
                    if (RvGeomFuncs.IsLineOnPoint(
                        m_columnDic[id].m_AnalyticalLine,
                        point, RvGeomFuncs.AlwAnalysis, bWithoutEdge) == true)
                    {
                        OnColm = id;
                        break;
                    }
                }
            }

            return OnColm;
        }

        /// <summary>
        /// 丸められた始終ラインのうちどの柱の線上にあるかを探す
        /// </summary>
        /// <param name="OnIds">見つかったIDリスト</param>
        /// <param name="point">探す点</param>
        /// <param name="bWithoutEdge">始終点を除く</param>
        /// <returns>見つかったID</returns>
        private int FindColumnLine(out List<ElementId> OnIds, XYZ point, bool bWithoutEdge = true)
        {
            OnIds = new List<ElementId>();

            // Collects every column whose analytical line contains the point; endpoints are
            // excluded by default in this overload.
            foreach (ElementId id in m_columnDic.Keys)
            {
                if (RvGeomFuncs.IsLineOnPoint(
                    m_columnDic[id].m_AnalyticalLine,
                    point, RvGeomFuncs.AlwAnalysis, bWithoutEdge) == true)
                {
                    OnIds.Add(id);
                }
            }

            return OnIds.Count();
        }
        #endregion

        #region "ブレース"

        /// <summary>
        /// ブレースの全部で処理
        /// </summary>
        /// <param name="prgBar">プログレスバー</param>
        /// <param name="braceInfo">ブレース情報</param>
        /// <returns>0:成功:0以下:失敗</returns>
        int ProcessBraces(RvTreadProgressBar prgBar,List<BraceInfo> braceInfo)
        {
            // One progress step is reserved per brace.
            prgBar.SetSubRange("ブレース要素を処理中...", 0, braceInfo.Count, 0);

            // The loop runs backwards so that RemoveAt does not shift entries not yet visited.
            // Only braces whose ProcessBrace returns 1 are removed, so failed ones stay in the
            // caller's list.
            for (int nCnt = braceInfo.Count - 1; 0 <= nCnt; --nCnt)
            {
                if(ProcessBrace(braceInfo[nCnt]) == 1)
                {
                    braceInfo.RemoveAt(nCnt);
                }

                // The progress bar steps for every brace, successful or not; the method returns 0
                // regardless of individual results.
                prgBar.SubStep();
            }

            return 0;
        }
        #endregion
    }
}
