/*
 * Turns Revit column and post instances into column and post elements of an export model held in
 * m_stb, with one structural node at each end. CollectAnalyticalModelColumnLines must run first:
 * it fills m_analyticalModelColumnLines and m_setbackColumnZAxisLines, which GetColumnBasePoint
 * and JudeOnSetbackColumnAnalyticalLine read later. ProcessColumns makes two passes over the
 * columns, and ProcessGirdersPosts repeats passes over girders and posts until a pass makes no
 * progress. ProcessColumn calls FindColumnNode once per end. FindColumnNode reuses a matching
 * node, snaps the end to a supporting beam or to a cross node from m_CrossNodeMgr, or adds a new
 * node. The results go into the shared maps m_columnDic, m_LinkTarget and m_NodeInfos, and into
 * the extended properties of the new element.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.ExtensibleStorage;
using RvA = Autodesk.Revit.UI;
using static CreateSteelDetail.SteelCommonConst;


namespace CreateSteelDetail
{
	// コマンド「S柱鉄骨断面取得」.
	internal partial class SteelExport : SteelCommandBase, IDisposable
	{
		/// <summary>
		/// 解析モデルの柱を収集する。
		/// </summary>
		/// <param name="columnInfos">収集対象の柱情報リスト</param>
		/// <returns>解析モデルの柱の数</returns>
		private int	CollectAnalyticalModelColumnLines(List<ColumnInfo> columnInfos)
		{
			// Both shared lists are cleared first, so each call rebuilds them from the given
			// columns only.
			m_setbackColumnZAxisLines.Clear();
			m_analyticalModelColumnLines.Clear();
			foreach (ColumnInfo info in  columnInfos) 
			{
				FamilyInstance columnInstance = info.m_Inst;
				LocationCurve lc = columnInstance.Location as LocationCurve;
				if (lc != null)
				{
					Line line = lc.Curve as Line;
					// Only straight location lines that are neither +Z nor -Z qualify, meaning
					// inclined columns. Each one adds an unbound vertical line in millimetres
					// through each of its two endpoints, so every inclined column contributes
					// exactly two lines.
					if (line != null && !line.Direction.IsAlmostEqualTo(XYZ.BasisZ) && !line.Direction.Negate().IsAlmostEqualTo(XYZ.BasisZ))
					{
						XYZ XYZMMStart = RvGeom.RvGeomFuncs.FeetToMm(line.GetEndPoint(0));
						XYZ XYZMMEnd   = RvGeom.RvGeomFuncs.FeetToMm(line.GetEndPoint(1));
						m_setbackColumnZAxisLines.Add(Line.CreateUnbound(XYZMMStart, XYZ.BasisZ));
						m_setbackColumnZAxisLines.Add(Line.CreateUnbound(XYZMMEnd, XYZ.BasisZ));
					}
				}
				AnalyticalElement analytical;
				// The analytical lookup runs for every column, including vertical ones and those
				// without a location curve.
				RvGeom.RvGeomFuncs.GetAnalyticalElement(DbDoc, AnalyticalMgr, columnInstance, out analytical);
				AnalyticalMember analyticalMember = null;
				if (analytical != null)
				{
					analyticalMember = analytical as AnalyticalMember;
				}
				Curve curveCol = null;
				if (analyticalMember != null) 
				{
					curveCol = analyticalMember.GetCurve();
				}
				// Analytical curves shorter than the AlwAnalysis tolerance are dropped. Kept lines
				// stay in Revit feet, unlike the millimetre Z-axis lines above, and the return
				// value counts only these kept lines.
				if (curveCol != null && curveCol.Length >= RvGeom.RvGeomFuncs.MmToFeet(RvGeom.RvGeomFuncs.AlwAnalysis))
				{
					Line line   = Line.CreateBound(curveCol.GetEndPoint(0), curveCol.GetEndPoint(1));
					m_analyticalModelColumnLines.Add(line);
				}
			}
			return m_analyticalModelColumnLines.Count;
		}

		/// <summary>
		/// S鉄骨仕口補正後の柱ベース点を求める。
		/// </summary>
		private XYZ	GetColumnBasePoint(XYZ columnBase, XYZ columnTop)
		{
			RvGeom.RvGeomFuncs.FeetToMm(columnBase); // Foot to MM
			// The result starts as a feet copy of the base point and is returned unchanged when no
			// analytical line moves it.
			XYZ resultFeet = new XYZ(columnBase.X, columnBase.Y, columnBase.Z);
			// A column whose base and top coincide within tolerance has no axis for
			// Line.CreateBound, so it returns early.
			if (RvGeom.RvGeomFuncs.IsEqualXYZ(columnBase, columnTop, RvGeom.RvGeomFuncs.MmToFeet(RvGeom.RvGeomFuncs.AlwAnalysis)))
			{
				return resultFeet;
			}
			Line cLine = Line.CreateBound(columnBase, columnTop);
			//解析モデルの柱線と処理対象柱の柱線に接続しているか確認する距離
			double LineMatchLength = Math.Abs(RvGeom.RvGeomFuncs.MmToFeet(RvGeom.RvGeomFuncs.AlwAnalysis) * 2);
			foreach (Line sLine in m_analyticalModelColumnLines)
			{
				XYZ sNeP = sLine.GetEndPoint(0);
				XYZ sFaP = sLine.GetEndPoint(1);
				// A cheap box filter: an analytical line is examined only if the base point lies
				// inside its axis-aligned bounding box, grown by LineMatchLength on every side.
				if (!(columnBase.X > (Math.Max(sNeP.X, sFaP.X) + LineMatchLength) ||
						columnBase.X < (Math.Min(sNeP.X, sFaP.X) - LineMatchLength) ||
						columnBase.Y > (Math.Max(sNeP.Y, sFaP.Y) + LineMatchLength) ||
						columnBase.Y < (Math.Min(sNeP.Y, sFaP.Y) - LineMatchLength) ||
						columnBase.Z > (Math.Max(sNeP.Z, sFaP.Z) + LineMatchLength) ||
						columnBase.Z < (Math.Min(sNeP.Z, sFaP.Z) - LineMatchLength)))
				{
					// Both column ends lying on the analytical line means the column runs along
					// it. This break ends the search over all remaining lines and keeps the
					// original base.
					IntersectionResult sTop = sLine.Project(columnBase); //投影
					IntersectionResult sBase = sLine.Project(columnTop); //投影（柱線逆）
					if (RvGeom.RvGeomFuncs.CompareDouble(sTop.Distance, 0, RvGeom.RvGeomFuncs.MmToFeet(RvGeom.RvGeomFuncs.AlwAnalysis)) == 0
							&& RvGeom.RvGeomFuncs.CompareDouble(sBase.Distance, 0, RvGeom.RvGeomFuncs.MmToFeet(RvGeom.RvGeomFuncs.AlwAnalysis)) == 0)
					{//2つの線が平行関係にある場合は抜ける
						break;
					}
					// The reverse check: both analytical endpoints lying on the column line also
					// ends the search with the base unchanged.
					IntersectionResult cBaseResult = cLine.Project(sNeP);
					IntersectionResult cTopResult = cLine.Project(sFaP);
					if (RvGeom.RvGeomFuncs.CompareDouble(cBaseResult.Distance, 0, RvGeom.RvGeomFuncs.MmToFeet(RvGeom.RvGeomFuncs.AlwAnalysis)) == 0
							&& RvGeom.RvGeomFuncs.CompareDouble(cTopResult.Distance, 0, RvGeom.RvGeomFuncs.MmToFeet(RvGeom.RvGeomFuncs.AlwAnalysis)) == 0)
					{//2つの線の両端点が重なっている場合は抜ける
						break;
					}
					//求めた投影線が交差しないことを確認、交差している場合は平行な関係と判断する
					if (RvGeom.RvGeomFuncs.CompareDouble(sTop.Distance, 0, RvGeom.RvGeomFuncs.MmToFeet(RvGeom.RvGeomFuncs.AlwAnalysis)) == 0)
					{
						double startDis = sTop.XYZPoint.DistanceTo(sNeP);
						double endDis = sTop.XYZPoint.DistanceTo(sFaP);
						if (RvGeom.RvGeomFuncs.CompareDouble(startDis, 0, RvGeom.RvGeomFuncs.MmToFeet(RvGeom.RvGeomFuncs.AlwAnalysis)) != 0
							&& RvGeom.RvGeomFuncs.CompareDouble(endDis, 0, RvGeom.RvGeomFuncs.MmToFeet(RvGeom.RvGeomFuncs.AlwAnalysis)) != 0)
						{
							// The base snaps to the nearer endpoint of the analytical line. For
							// example, startDis 0.3 ft and endDis 2 ft give sNeP; on a tie, sNeP
							// is also chosen.
							resultFeet = (endDis < startDis) ? sFaP : sNeP;
							break;
						}
					}
				} //柱軸解析モデルの近接性確認
			} // foreach					

			// The value is in feet, and FindColumnNode converts it to millimetres.
			return resultFeet;
		}
	
		/// <summary>
		///	S柱要素を処理する。
		/// </summary>
		private int	ProcessColumns(
			RvCommon.RvTreadProgressBar				prgBar,
			List<ColumnInfo>						columnInfos)
		{
			// The progress range covers every column, but SubStep is called only for columns that
			// return 1.
			prgBar.SetSubRange("本柱要素を処理中...", 0, columnInfos.Count, 0);

            // The loop runs backwards so that RemoveAt(i) does not shift entries not yet visited.
            // This pass uses bSetback=false, so non-post columns flagged m_bSetback return 0 and
            // stay in the list.
            for (int i = columnInfos.Count - 1; i >= 0; i--)
            {
				if (ProcessColumn(columnInfos[i]) == 1)
                {
					columnInfos.RemoveAt(i);
					prgBar.SubStep();
				}
			}
			// 未処理の柱を処理
			for (int i = columnInfos.Count - 1; i >= 0; i--)
			{
				// The second pass takes the setback columns. An entry remains in the list after
				// both passes if it still returns anything other than 1, including the negative
				// error codes.
				if (ProcessColumn(columnInfos[i], false, true) == 1)
				{
					columnInfos.RemoveAt(i);
					prgBar.SubStep();
				}
			}

			// The return value is always 0; the outcome shows only in what is left in columnInfos.
			return 0;
		}
		
		/// <summary>
		///	S柱要素を処理する。
		/// </summary>
		private int	ProcessColumn(
			ColumnInfo								columnInfo,
			bool									bLast = false,
			bool									bSetback = false)
		{
			// Posts depend on beams that must be processed first; ordinary columns are split into
			// passes by their setback flag.
			bool						bPost = columnInfo.m_bPost;
			FamilyInstance				columnInstance = columnInfo.m_Inst;
			SteelColm					columnSteelWrapper = new SteelColm(columnInstance);

			GirderInfo[]				aOnBeamInfo = new GirderInfo[2];
			// For each post end that names a supporting beam, that beam must already be in
			// m_girderDic. If it is missing, 0 means "try again later", unless bLast is set; then
			// the end goes ahead with a null beam.
			if (bPost)
			{
                for (int i = 0; i < 2; i++)
				{
					ElementId			id = columnInfo.m_SE[i].m_nOnBeamElmId;
					if (id != null)
					{
						if (m_girderDic.ContainsKey(id))
						{
							aOnBeamInfo[i] = m_girderDic[id];
						}
						else if (!bLast)
						{
							return 0;
						}
					}
				}
			}
			else if (columnInfo.m_bSetback != bSetback)
			{
				return 0;
			}

			// 節点の丸め判定のための配寸
			double						dWAlw = RvGeom.RvGeomFuncs.FeetToMm(columnInfo.m_dMinMax[1, 0] - columnInfo.m_dMinMax[0, 0]) / 2;
			double						dHAlw = RvGeom.RvGeomFuncs.FeetToMm(columnInfo.m_dMinMax[1, 1] - columnInfo.m_dMinMax[0, 1]) / 2;
			double						dWHMarumeAlw = dWAlw > dHAlw ? dWAlw : dHAlw;

			// オプション「フレーム芯上優先取得」対象となった柱要素を処理中のとき、始点がピン接合なのか終点がピン接合なのかを判定する
			int							nPinSE = -1;
			// With NodeOnSolidLine, the pin end is the end that has a supporting beam, with the
			// start preferred when both have one. nNotPinSE is the opposite end, or -1 when
			// neither end has a beam or the option is off.
			if (NodeOnSolidLine)
			{
				if (aOnBeamInfo[0] != null)
				{
					nPinSE = 0;
				}
				else if (aOnBeamInfo[1] != null)
				{
					nPinSE = 1;
				}
			}
			int							nNotPinSE;
			switch (nPinSE)
			{
			case 0:
				nNotPinSE = 1;
				break;
			case 1:
				nNotPinSE = 0;
				break;
			default:
				nNotPinSE = -1;
				break;
			}

			// 始終点ノードの作成
			NodeInfo[]					aNodeInfo = new NodeInfo[2];
            // When the pin end is 1, the ends are visited in the order 1 then 0; otherwise 0 then
            // 1. The pin end is therefore resolved first, because the other end, flagged
            // secondary, builds its line from the node already stored on the pin end.
            for (int i = 0; i < 2; i++)
			{
				int						SE = nPinSE == 1 ? 1 - i : i;
				aNodeInfo[SE] = FindColumnNode(ref columnInfo, SE, dWHMarumeAlw, aOnBeamInfo[SE], SE == nNotPinSE);
			}
			// 始終点ノードの検査
			if (aNodeInfo[0].m_NodeId < 0 || aNodeInfo[1].m_NodeId < 0)
			{
				string						strMessage = string.Format(CreateSteelDetail.Properties.Resources.EXP_COLUMN_ERR2, columnInstance.Name, columnInstance.Id);
				m_ErrorMessage.AppendLine(strMessage);
				LogTrace(true, SteelLogOut.HeaderExportColm, strMessage);
				return -2;
			}
			// 解析統合と連携Modelの対応付け
			for (int i = 0; i < 2; i++)
			{
				// The same analytical id is looked up for both ends; i selects the end for
				// GetHubId. An existing linkModelId key is not overwritten, so the first mapping
				// wins.
				ElementId			analyticalId = AnalyticalMgr.GetAssociatedElementId(columnSteelWrapper.FamilyInstance.Id);
				ElementId			linkModelId;
				if (m_SteelAnalysisMgr.GetHubId(analyticalId, i, out linkModelId) == 0)
				{
					// 鉄骨要素と解析情報を連携させるキーを格納する
					if (!m_LinkTarget.ContainsKey(linkModelId))
					{
						m_LinkTarget.Add(linkModelId, aNodeInfo[i].m_NodeId);
					}
				}
			}
			// 回転角の取得
			double						dRotate = columnSteelWrapper.GetRotate();
			// A NaN rotation ends processing with -3 before anything is registered.
			if (double.IsNaN(dRotate))
			{
				LogTrace(true, SteelLogOut.HeaderExportColm, string.Format("ファミリ(名前:{0} ID:{1})の回転角度を取得できませんでした", columnInstance.Name, columnInstance.Id));
				return -3;
			}
			// タイプ情報の取得
			SteelDefine.FamilyDefine	defInfo = SteelDefine.Instance.GetFamilyDefine(columnInstance);
			// 回転を角度に変換する
			double						dAngle = ConvStbRotateColm(columnInstance, defInfo, ref dRotate);

			// Solidからシフト値を求める
			double[,]					dStbShift = GetSolidJustificationLineOffset(
															columnInfo.m_SolidLine,
															aNodeInfo[0].m_Point, aNodeInfo[1].m_Point);
			// A null offset matrix ends processing with -5. Row 0 holds the start end and row 1
			// the end end.
			if (dStbShift == null)
			{
				LogTrace(true, SteelLogOut.HeaderExportColm, string.Format("ファミリ(名前:{0} ID:{1})のオフセット情報を取得できませんでした", columnInstance.Name, columnInstance.Id));
				return -5;
			}
			// Each value is the mean of the two ends; for example, offsets of 10 and 30 give 20.
			double						backBasePointScale = (dStbShift[0, 0] + dStbShift[1, 0]) / 2;
			double						backBasePointRotate = (dStbShift[0, 1] + dStbShift[1, 1]) / 2;

			// ピン情報（Revit解析線の始終点ピン情報から取得）
			string						sStJoint;
			string						sEdJoint;
			if (!columnSteelWrapper.GetAnalyticalRelease(out sStJoint, out sEdJoint))
			{
				LogTrace(true, SteelLogOut.HeaderExportColm, string.Format("ファミリ(名前:{0} ID:{1})の解析線から始端条件・終端条件を取得できませんでした", columnInstance.Name, columnInstance.Id));
				return -6;
			}
			// 接合ジョイント上下高さ(柱梁の着合で柱に設定した接合部の高さ情報を取得)
			double						dJHeightB = RvGeom.RvGeomFuncs.FeetToMm(columnSteelWrapper.GetJointHeight(0));
			// A zero joint height becomes double.MinValue, the same unset marker used for the four
			// scaling arguments below.
			double						dJointHeightB = RvGeom.RvGeomFuncs.IsZero(dJHeightB) ? double.MinValue : dJHeightB;
			double						dJHeightT = RvGeom.RvGeomFuncs.FeetToMm(columnSteelWrapper.GetJointHeightUp(0));
			double						dJointHeightT = RvGeom.RvGeomFuncs.IsZero(dJHeightT) ? double.MinValue : dJHeightT;

			// 鉄骨断面
			//  柱脚ジョイント要素,柱頭ジョイント要素,断面形状種別（追加契約変更前：大梁と同じ６種類、柱で定義した1.4版まで：箱形断面柱と同じ7種類）
			ElementId					baseBaseJoint;
			ElementId					topBaseJoint;
            KIND_STRUCTURE_CLI			enKindType;
            int							nSecColm = FindSecColumn(columnSteelWrapper, bPost, out baseBaseJoint, out topBaseJoint, out enKindType);
			// A negative section id ends processing with -7, and this failure is logged only
			// through the debug trace.
			if (nSecColm < 0)
			{
				LogTraceDebug(SteelLogOut.HeaderExportColm, string.Format("ファミリ(名前:{0} ID:{1})のS柱鉄骨断面の定義を取得できませんでした", columnInstance.Name, columnInstance.Id));
				return -7;
			}

            // 柱要素登録
            int							nStbId = -1;
			// Posts are registered with AddPost and as StbPost, columns with AddColumn and as
			// StbColumn. These names also key the extended properties and the log text.
			string						sAddFuncName = "AddColumn";
			string						sStbName = "StbColumn";
			if (bPost)
			{
				sAddFuncName = "AddPost";
				sStbName = "StbPost";
                nStbId = m_stb.AddPost(
                            columnInstance.Name,
                            aNodeInfo[0].m_NodeId, aNodeInfo[1].m_NodeId, dAngle, nSecColm,
                            enKindType.ToString(),
                            backBasePointScale, backBasePointRotate,
                            dStbShift[0, 0], dStbShift[0, 1], dStbShift[0, 2],
                            dStbShift[1, 0], dStbShift[1, 1], dStbShift[1, 2],
                            double.MinValue,   // topScalinvY,    *公称値をSTBから求められないファイル独自掛け値
                            double.MinValue,   // topScalinvZ,    *公称値をSTBから求められないファイル独自掛け値
                            double.MinValue,   // btmScalinvY,    *公称値をSTBから求められないファイル独自掛け値
                            double.MinValue,   // btmScalinvZ,    *公称値をSTBから求められないファイル独自掛け値
                            sStJoint, sEdJoint,
                            dJointHeightT, dJointHeightB, null, null);
            }
			else
			{
                nStbId = m_stb.AddColumn(
                            columnInstance.Name,
                            aNodeInfo[0].m_NodeId, aNodeInfo[1].m_NodeId, dAngle, nSecColm,
                            enKindType.ToString(),
                            backBasePointScale, backBasePointRotate,
                            dStbShift[0, 0], dStbShift[0, 1], dStbShift[0, 2],
                            dStbShift[1, 0], dStbShift[1, 1], dStbShift[1, 2],
                            double.MinValue,   // topScalinvY,    *公称値をSTBから求められないため掛け値
                            double.MinValue,   // topScalinvZ,    *公称値をSTBから求められないため掛け値
                            double.MinValue,   // btmScalinvY,    *公称値をSTBから求められないため掛け値
                            double.MinValue,   // btmScalinvZ,    *公称値をSTBから求められないため掛け値
                            sStJoint, sEdJoint,
                            dJointHeightT, dJointHeightB, null, null);
            }

			// A negative element id from the export model ends processing with -9.
			if (nStbId < 0)
			{
				LogTrace(true, SteelLogOut.HeaderExportColm, string.Format("ファミリ(名前:{0} ID:{1})の{2}に失敗", columnInstance.Name, columnInstance.Id, sAddFuncName));
				return -9;
			}
			// Revit要素ID登録	(連携情報と節点のマップ生成用となる、鉄骨要素-入力情報連携データを作成)
			if (!AddExtPropElementId(sStbName, nStbId, columnInstance.Id))
			{
				LogTrace(true, SteelLogOut.HeaderExportColm, string.Format("要素({0} ID:{1})の拡張属性にRevit要素ID({2})を設定できませんでした", sStbName, nStbId, columnInstance.Id));
				return -10;
			}
			// ミラー状態
			{
				// The mirror property is written only when the instance is mirrored; a
				// non-mirrored instance gets no entry.
				bool					bStatus = columnInstance.Mirrored;
				if (bStatus && !m_stb.AddExtPropValue(m_sStbExtIdentifier, sStbName, nStbId, ExtPropertyKey.MIRRORED, bStatus))
				{
					LogTrace(true, SteelLogOut.HeaderExportColm, string.Format("要素({0} ID:{1})の拡張属性にミラー状態({2})を設定できませんでした", sStbName, nStbId, bStatus));
					return -13;
				}
			}
			// S柱脚のRevit要素ID
			if (baseBaseJoint != null)
            {
				// The base joint id is stored as an int. When the joint is also in
				// m_SktonListBaseIds, an unchanged flag of 1 is added; either failure returns -12.
				if (!m_stb.AddExtPropValue(m_sStbExtIdentifier, sStbName, nStbId, ExtPropertyKey.BPL_ELEMENT_ID, (int)baseBaseJoint.Value))
				{
					LogTrace(true, SteelLogOut.HeaderExportColm, string.Format("要素({0} ID:{1})の拡張属性に柱脚Revit要素ID({2})を設定できませんでした", sStbName, nStbId, baseBaseJoint));
					return -12;
				}
				if (m_SktonListBaseIds.Contains(baseBaseJoint))
                {
					if (!m_stb.AddExtPropValue(m_sStbExtIdentifier, sStbName, nStbId, ExtPropertyKey.BPL_UNCHG, 1))
					{
						LogTrace(true, SteelLogOut.HeaderExportColm, string.Format("要素({0} ID:{1})の拡張属性に柱脚変更不要フラグを設定できませんでした", sStbName, nStbId));
						return -12;
					}
				}
			}
			// S柱頭のRevit要素ID
			if (topBaseJoint != null)
            {
				// The column top mirrors the base handling, using the _TOP keys and the same -12
				// on failure.
				if (!m_stb.AddExtPropValue(m_sStbExtIdentifier, sStbName, nStbId, ExtPropertyKey.BPL_ELEMENT_ID_TOP, (int)topBaseJoint.Value))
				{
					LogTrace(true, SteelLogOut.HeaderExportColm, string.Format("要素({0} ID:{1})の拡張属性に柱頭Revit要素ID({2})を設定できませんでした", sStbName, nStbId, topBaseJoint));
					return -12;
				}
				if (m_SktonListBaseIds.Contains(topBaseJoint))
                {
					if (!m_stb.AddExtPropValue(m_sStbExtIdentifier, sStbName, nStbId, ExtPropertyKey.BPL_UNCHG_TOP, 1))
					{
						LogTrace(true, SteelLogOut.HeaderExportColm, string.Format("要素({0} ID:{1})の拡張属性に柱頭変更不要フラグを設定できませんでした", sStbName, nStbId));
						return -12;
					}
				}
			}
			// Only a fully registered column reaches this point. Its export id and the line
			// between its two node points are kept for later matching.
			columnInfo.m_StbId = nStbId;
			columnInfo.m_Line = RvGeom.RvGeomFuncs.CreateBoundLine(aNodeInfo[0].m_Point, aNodeInfo[1].m_Point, false);

			// ElementーElementInfo対応付けテーブルの登録(S柱に対する梁要素を検索する。）
			m_columnDic.Add(columnInstance.Id, columnInfo);

			// 1 tells both callers to remove the entry and advance the progress bar.
			return 1;
		}

		/// <summary>
		///	Ｓ柱に対応した節点情報を探す。
		/// </summary>
		private NodeInfo	FindColumnNode(ref ColumnInfo info, int nSE, double dWHMarumeAlw, GirderInfo OnBeamInfo, bool bSecondary = false)
        {
            CoordId findNode;
			// リンクモデルに登録されている情報があるかを確認
			NodeInfo resultNodeInfo = GetMatchNodeInfo(info.m_SE[nSE].m_XYZMM,
														OptionLevelPriority ? info.m_SE[nSE].m_Level : null);

			// リンクモデルに見つかった場合はそのまま返す
			if (resultNodeInfo != null)
			{
				info.m_SE[nSE].m_NodeInfo = resultNodeInfo;
				return resultNodeInfo;
			}

			resultNodeInfo = new NodeInfo();
			// S柱ベース点補正（ＨＳＢと鉄骨柱BOXに該当する、仕口がある場合はループして次の場合は補正をかける）
			XYZ baseColumnXYZMM;
			// Only the start end gets the joint correction from GetColumnBasePoint, which works in
			// feet; the top end uses its stored millimetre position.
			if (nSE == 0)
			{
				baseColumnXYZMM = RvGeom.RvGeomFuncs.FeetToMm(GetColumnBasePoint(info.m_SE[0].m_XYZFeet, info.m_SE[1].m_XYZFeet));
			}
			else
			{
				baseColumnXYZMM = info.m_SE[nSE].m_XYZMM;
			}

			bool bPost = info.m_bPost;
			//小梁上の柱の終点（フレーム芯上優先オプション対象となっている場合は、近い方のモデル端を対象とする。）
			if (NodeOnSolidLine && bPost)
			{
				// The secondary end uses an unbound line through the node already resolved for the
				// other end, along the solid line's direction, so that node must be set before
				// this call.
				Line		lineSolid = bSecondary ?
												Line.CreateUnbound(info.m_SE[1 - nSE].m_NodeInfo.m_Point, info.m_SolidLine.Direction) :
												info.m_SolidLine;
				if (OnBeamInfo != null)
				{
					Line	lineOnBeam = RvGeom.RvGeomFuncs.CreateBoundLine(OnBeamInfo.m_SE[0].m_NodeInfo.m_Point,
																			OnBeamInfo.m_SE[1].m_NodeInfo.m_Point, false);
					if (lineOnBeam != null)
					{
						XYZ			xyzNearest;
						XYZ			xyzOnColumnsNearest;
						// With a supporting beam, the end moves to the closest point between the
						// reference line and the beam's node-to-node line. The first output is
						// used for the secondary end and the second output otherwise; if either
						// step fails, the end keeps its position.
						if (RvGeom.RvGeomFuncs.Get2LineNearestPoint(lineSolid, lineOnBeam, out xyzNearest, out xyzOnColumnsNearest))
						{
							if (bSecondary)
							{
								baseColumnXYZMM = xyzNearest;
							}
							else
							{
								baseColumnXYZMM = xyzOnColumnsNearest;
							}
						}
					}
				}
				else
				{
					// Without a supporting beam, the end moves to the point GetPlaneLineIntersect
					// finds for the reference line's direction and the current point, if that
					// point exists.
					XYZ			xyzPlanEnd = RvGeom.RvGeomFuncs.GetPlaneLineIntersect(lineSolid.Direction, baseColumnXYZMM, lineSolid, RvGeom.RvGeomFuncs.AlwVec);
					if (xyzPlanEnd != null)
					{
						baseColumnXYZMM = xyzPlanEnd;
					}
				}
			}

			//大梁に着いてないか着いているか
			bool bFloorCalc = bPost && !(ImportProcessMode == SteelImport.enProcessMode.SingleCreateBase);
			bool bSetback = !bPost;

			// 梁上の柱の場合は梁の節点から通り芯と階を決定する
			if (bPost && OnBeamInfo != null && info.m_SE[nSE].m_bOnBeamFlg)
			{
				NodeInfo					beamStartNode = OnBeamInfo.m_SE[0].m_NodeInfo;
				NodeInfo					beamEndNode = OnBeamInfo.m_SE[1].m_NodeInfo;
				RvCommon.RvGrid				xGrid = null;
				RvCommon.RvGrid				yGrid = null;
				HashSet<RvCommon.RvGrid>	nearGrids = new HashSet<RvCommon.RvGrid>();
				GetNearGrids(baseColumnXYZMM, ref xGrid, ref yGrid, ref nearGrids, true, beamStartNode, beamEndNode);
				Level						onBeamLevel = info.m_SE[nSE].m_Level;
				if (beamStartNode.m_Level == beamEndNode.m_Level)
				{
					onBeamLevel = beamStartNode.m_Level;
				}
				if (OnBeamInfo.m_bMiddle)
				{
					onBeamLevel = null;
				}
				resultNodeInfo = AddStbNode(baseColumnXYZMM, KIND_NODE_CLI.ON_BEAM, xGrid, yGrid, onBeamLevel, nearGrids, OnBeamInfo.m_StbId);
				info.m_SE[nSE].m_NodeInfo = resultNodeInfo;
				return resultNodeInfo;
			}

			// 交点検索位置（階優先の場合は階の高さで検索する）
			XYZ xyzSearch = new XYZ(baseColumnXYZMM.X, baseColumnXYZMM.Y, baseColumnXYZMM.Z);
			if (OptionLevelPriority && info.m_SE[nSE].m_Level != null)
			{
				xyzSearch = new XYZ(baseColumnXYZMM.X, baseColumnXYZMM.Y, RvGeom.RvGeomFuncs.FeetToMm(info.m_SE[nSE].m_Level.ProjectElevation));
			}
			//交点管理クラスに登録
			CrossNode crossNode = m_CrossNodeMgr.FindNode(xyzSearch, out findNode, true,
															m_dKaiMarumeAlw, bSetback, false, info.xyNode, null);			// 交点チェック
			if (crossNode != null)
			{
				bool	bXYMutch = info.bXYMutch;
                // The XY match comes precomputed on the info. The Z match compares the cross
                // node's Z with the corrected end, both in millimetres, within AlwAnalysis.
                bool	bZMutch = RvGeom.RvGeomFuncs.CompareDouble(crossNode.XYZ.Z, baseColumnXYZMM.Z, RvGeom.RvGeomFuncs.AlwAnalysis) == 0;
				if (bXYMutch && bZMutch)
				{
					// On a full match, a node is reused through the cross node's id, then through
					// findNode's id. Otherwise a new ON_COLUMN node is added at the cross node's
					// exact position, and its id is stored on the cross node so that later columns
					// reuse it.
					if (crossNode.NodeId >= 0 && m_NodeInfos.ContainsKey(crossNode.NodeId))
					{
                        resultNodeInfo = m_NodeInfos[crossNode.NodeId];
					}
					else if (findNode != null && 0 <= findNode.m_Id && m_NodeInfos.ContainsKey(findNode.m_Id))
					{
						resultNodeInfo = m_NodeInfos[findNode.m_Id];
					}
					else
					{
						// 階情報を決定する
						bool			bDummy;
						Level			currentLevel = GetPostNodeLevel(bFloorCalc, OnBeamInfo, crossNode.Level, out bDummy);
						// ノードの追加登録
						resultNodeInfo = AddStbNode(crossNode.XYZ, KIND_NODE_CLI.ON_COLUMN, crossNode.XGrid, crossNode.YGrid, currentLevel, crossNode.NGrids);
						crossNode.NodeId = resultNodeInfo.m_NodeId;
					}
				}
				else
                {
					// On a partial match a new node is added every time, and its id is not stored
					// on the cross node. XY snaps to the cross node only when XY matches; Z always
					// stays at the column's own height.
					XYZ			xyzMutch = baseColumnXYZMM;
					if (bXYMutch)
                    {
						xyzMutch = new XYZ(crossNode.XYZ.X, crossNode.XYZ.Y, baseColumnXYZMM.Z);
					}
					// 階情報を決定する
					bool			bDummy;
					Level			currentLevel = GetPostNodeLevel(bFloorCalc, OnBeamInfo, crossNode.Level, out bDummy);
					// 仕口丸め
					resultNodeInfo = AddStbNode(
										xyzMutch,
										KIND_NODE_CLI.ON_COLUMN,
										crossNode.XGrid, crossNode.YGrid, currentLevel, crossNode.NGrids);
				}
				// 仕口所属柱追加
				crossNode.AddRoundPoint(xyzSearch, resultNodeInfo.m_NodeId, RvGeom.RvGeomFuncs.AlwPnt);
			}
			else if (resultNodeInfo.m_NodeId < 0)
			{
				// 階情報を決定する
				bool				bNullLevel;
				Level				currentLevel = GetPostNodeLevel(bFloorCalc, OnBeamInfo, info.m_SE[nSE].m_Level, out bNullLevel);
				// With no cross node found, a node is added at the corrected position. bNullLevel
				// tells AddStbNodeKindOther when the level was cleared on purpose.
				resultNodeInfo = AddStbNodeKindOther(baseColumnXYZMM, currentLevel, bNullLevel);
			}

			// Caching the node on the end lets the other end's secondary calculation read it.
			info.m_SE[nSE].m_NodeInfo = resultNodeInfo;
			return resultNodeInfo;
		}

		/// <summary>
		/// Here bPost receives bFloorCalc from FindColumnNode. When it is true and there is no
		/// supporting beam, the level is cleared and bNullLevel is set; otherwise the given level
		/// passes through. For example, a post in a mode other than SingleCreateBase with no beam
		/// gets a null level.
		/// </summary>
		Level	GetPostNodeLevel(bool bPost, GirderInfo OnBeamInfo, Level level, out bool bNullLevel)
		{
			Level level1= level;
			bNullLevel = false;
			if (bPost && OnBeamInfo == null)
			{
				//大梁に着いていない小梁上の柱or間柱は柱脚の階の登録行わない。
				level1 = null;
				bNullLevel = true;
			}
			return level1;
		}

		/// <summary>
		///	指定位置が両端部（高さ方向）に投影線を持つ、セットバック柱かを判定する。
		/// </summary>
		private bool		JudeOnSetbackColumnAnalyticalLine(XYZ point)
		{
			// Returns true as soon as the point lies within AlwPnt of any vertical line through an
			// inclined column's endpoint. The lines are in millimetres, so the point must be too;
			// an empty list gives false.
			foreach (Line line in m_setbackColumnZAxisLines)
			{
				if (RvGeom.RvGeomFuncs.IsLineOnPoint(line, point, RvGeom.RvGeomFuncs.AlwPnt, false))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// GirderInfo 比較用関数
		/// </summary>
		/// <param name="x">比較元要素</param>
		/// <param name="y">比較先要素</param>
		/// <returns>ソートの基準を満たしている-1 を返す</returns>
		private static int	CompareByInfo(GirderInfo x, GirderInfo y)
		{
			// The comparer returns -1 when x should come first. Beams precede non-beams. Between
			// two of the same kind, the one with fewer ends attached to a column comes first,
			// where an end counts when its attach index is non-negative and it has a column id.
			int					nRetVal = 0;
			int					nAttachX = 0;
			int					nAttachY = 0;
			if (!x.m_bBeam && y.m_bBeam)
			{
				// x が 間柱でyが大梁
				nRetVal = 1;
			}
			else if (x.m_bBeam && !y.m_bBeam)
			{
				// x が 大梁でyが間柱
				nRetVal = -1;
			}
			else
            {
				// 両者とも間柱か両者とも大梁
				if (0 <= x.m_SE[0].m_nAttach && x.m_SE[0].m_nOnColumnElmId != null)
				{
					nAttachX += 1;
				}
				if (0 <= x.m_SE[1].m_nAttach && x.m_SE[1].m_nOnColumnElmId != null)
				{
					nAttachX += 1;
				}
				if (0 <= y.m_SE[0].m_nAttach && y.m_SE[0].m_nOnColumnElmId != null)
				{
					nAttachY += 1;
				}
				if (0 <= y.m_SE[1].m_nAttach && y.m_SE[1].m_nOnColumnElmId != null)
				{
					nAttachY += 1;
				}

				if (nAttachX > nAttachY)
				{
					//S柱に始終点柱頭柱脚してていた場合にS柱を優先
					nRetVal = 1;
				}
				else if (nAttachX < nAttachY)
				{
					nRetVal = -1;
				}
				else if (x.m_nOnBeamCnt > y.m_nOnBeamCnt)
				{
					// 大梁や小梁上に乗っている数で優先順位
					nRetVal = 1;
				}
				else if (x.m_nOnBeamCnt < y.m_nOnBeamCnt)
				{
					// 大梁や小梁上に乗っている数で優先順位
					nRetVal = -1;
				}
				else
				{
					// 小梁上に柱が接続する小梁を先に処理するため入れ子関係で比較
					for (int xi = 0; xi < 2; xi++)
					{
						// Still tied: an element that sits on the other element comes before it;
						// if neither sits on the other, 0 is returned.
						if (x.m_SE[xi].m_nOnBeamElmId == y.m_Inst.Id)
						{
							nRetVal = -1;
							break;
						}
					}

					if (nRetVal == 0)
					{
						for (int yi = 0; yi < 2; yi++)
						{
							if (y.m_SE[yi].m_nOnBeamElmId == x.m_Inst.Id)
							{
								nRetVal = 1;
								break;
							}
						}
					}
				}
			}

			return nRetVal;
		}
		
		/// <summary>
		///		柱の階を設定する。
		/// </summary>
		private int		SetItemLevel(ref ColumnInfo info, double dAlwHigh, bool bHighRangeOK, List<Level> permissionLevelList = null)
		{
			// Both ends first get the column's schedule base and top levels. These stay in place
			// when the permitted list is empty, and for any end the nearby-floor search leaves
			// null.
			SteelCommonFuncs.ElementToNearbyFloorInfo	nearbyInfo = new SteelCommonFuncs.ElementToNearbyFloorInfo();
            RvSteel.RvSteelColm column = new RvSteel.RvSteelColm(info.m_Inst);
            if (column != null)
            {
                info.m_SE[0].m_Level = column.GetScheduleBaseLevel();
                info.m_SE[1].m_Level = column.GetScheduleTopLevel();

            }
            // 作業対象となる階が皆無の場合は計算しない
			if (permissionLevelList != null && permissionLevelList.Count < 1)
			{
				return 0;
			}
			// A result of 1 replaces each end's level only where the search found one; every other
			// result keeps the schedule levels and is returned as is.
			int				nRetVal = SteelCommonFuncs.GetColumnNearbyFloor(ref nearbyInfo, out _, out _, LevelMgr, SteelDefine.ModelType.Column,
														info.m_Inst, dAlwHigh, bHighRangeOK, 2, permissionLevelList);
			if (nRetVal == 1)
			{
				if (nearbyInfo.lvNear1 != null)
				{
					info.m_SE[0].m_Level = nearbyInfo.lvNear1;
				}
				if (nearbyInfo.lvNear2 != null)
				{
					info.m_SE[1].m_Level = nearbyInfo.lvNear2;
				}
			}
			return nRetVal;
		}

		/// <summary>
		///		大梁の階を設定する。
		/// </summary>
		private int		SetItemLevel(ref GirderInfo info, double dHighAlw, bool bHighRangeOK, List<Level> permissionLevelList = null)
		{
			// The girder's single level is set from GetGirderBraceLevel whatever that returns, so
			// it may remain the instance reference level.
			RvSteel.RvSteel steel = new RvSteel.RvSteel(info.m_Inst);
			int nRet = GetGirderBraceLevel(out Level level, steel, info.m_SE[0].m_XYZMM.Z, info.m_SE[1].m_XYZMM.Z, dHighAlw, bHighRangeOK, permissionLevelList);
			info.m_Level = level;
			return nRet;
		}
		/// <summary>
		///		梁・筋かい要素の階を取得する。
		/// </summary>
		private int		GetGirderBraceLevel(out Level level, RvSteel.RvSteel steel,
			double dMmStartH, double dMmEndH, double dHighAlw, bool bHighRangeOK, List<Level> permissionLevelList = null)
		{
			SteelCommonFuncs.ElementToNearbyFloorInfo nearbyInfo = new SteelCommonFuncs.ElementToNearbyFloorInfo();

			// The instance reference level is the default. A non-null but empty permitted list
			// returns 0 with that default.
			level = steel.GetInstanceReferenceLevel();

            // 作業対象となる階が皆無の場合は計算しない
            if (permissionLevelList != null && permissionLevelList.Count < 1)
            {
                return 0;
            }
            int nRetVal = SteelCommonFuncs.GetGirderBraceNearbyFloor(ref nearbyInfo, out _, out _, LevelMgr, SteelDefine.ModelType.None,
													null, steel, dHighAlw, bHighRangeOK, permissionLevelList);
			// Only a result of 1 with a found nearby level replaces the default.
			if (nRetVal == 1 && nearbyInfo.lvNear1 != null)
			{
				level = nearbyInfo.lvNear1;
			}
			return nRetVal;
		}

		/// <summary>
		///	大梁小梁間柱要素を処理する。
		/// </summary>
		private int		ProcessGirdersPosts(
			RvCommon.RvTreadProgressBar				prgBar,
			List<GirderInfo>						girderInfos,
			List<ColumnInfo>						postInfos)
		{
			// Girders and posts are interleaved because posts wait for their supporting beams and
			// girders may wait on other elements.
			prgBar.SetSubRange("梁・間柱要素を処理中...", 0, girderInfos.Count + postInfos.Count, 0);

			int		nCount = girderInfos.Count + postInfos.Count;
			bool	bLast = false;
			while (girderInfos.Count > 0 || postInfos.Count > 0)
			{
				// 処理結果を監視するので、この時点で比較用のデータ取得
				int		nCountBak = nCount;

				for (int i = girderInfos.Count - 1; i >= 0; i--)
				{
					int				nRetVal = ProcessGirder(girderInfos[i], bLast);
					// Any non-zero result, success or error, removes the entry; only 0 keeps it
					// for another pass.
					if (nRetVal != 0)
					{
						girderInfos.RemoveAt(i);
						nCount--;
						prgBar.SubStep();
					}
				}
				for (int i = postInfos.Count - 1; i >= 0; i--)
				{
					int				nRetVal = ProcessColumn(postInfos[i], bLast);
					if (nRetVal != 0)
					{
						postInfos.RemoveAt(i);
						nCount--;
						prgBar.SubStep();
					}
				}
				if (bLast)
				{
					break;
				}
				// A pass that removes nothing switches on bLast for one final pass, in which posts
				// proceed without missing beams, and then the loop stops. For example, with 5
				// items, pass 1 removes 4 and pass 2 removes 0, so pass 3 is the last; entries
				// that still return 0 stay in the lists.
				if (nCountBak == nCount)
				{
					bLast = true;
				}
			}

			return 0;
		}
		
		/// <summary>
		///	デバッグ用、梁線の位置をファイル出力する
		/// </summary>
		private void		DumpGirderLines(string filename)
		{
			string				strFileName = Path.Combine(Path.GetDirectoryName(DbDoc.PathName), Path.GetFileNameWithoutExtension(DbDoc.PathName)) + "_" + filename;
			Encoding			enc = System.Text.Encoding.GetEncoding("Shift_JIS");
			StreamWriter		sw = new StreamWriter(strFileName, false, enc);
            foreach (ElementId id in m_girderDic.Keys)
            {
				var girderInfo = m_girderDic[id];
                Line				l = girderInfo.m_AnalyticalLine;
                XYZ					sp = l.GetEndPoint(0);
                XYZ					ep = l.GetEndPoint(1);
                // Writes one line per girder: its element id and the two endpoints of its
                // analytical line as raw coordinates.
                sw.WriteLine($"ID[{id}] ({sp.X}, {sp.Y}, {sp.Z})-({ep.X}, {ep.Y}, {ep.Z})");

			}
            sw.Close();
		}
	}
}
