/*
 * Turns vertical braces in plan so that each runs along a beam it attaches to. Process_DoWork
 * collects the brace instances and the analytical lines of the other members, split into column
 * lines and beam lines. For each brace it finds the members whose lines pass through the brace's
 * two analytical end points. Braces on set-back columns, or with no suitable beam, are skipped.
 * Otherwise FindBraceToriBeam picks the beam closest in plan direction, and ProcessBrace moves the
 * brace end onto the line through its start along that beam. Only braces that cannot be read or
 * moved count as errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using RvGeom;

namespace CreateSteelDetail
{
    /// <summary>
    /// ブレース補正。鉛直ブレースの平面の向きを、端部が取り付く梁(補正基準梁)の向きにそろえる
    /// (始点を残して終点を梁の向きの線上へ垂直に移す)
    /// </summary>
    public class SteelCmdBraceAdjust : SteelCommandBase
    {
        /// <summary>
        /// 補正基準梁とみなすブレースと梁の平面の向きの角度の上限(45度)の余弦
        /// </summary>
        private static readonly double m_dToriBeamCos = Math.Cos(Math.PI / 4);

        /// <summary>
        /// ブレース補正の処理
        /// </summary>
        /// <param name="nExeMode">実行モード(Noneの場合は単独のコマンドとしてログを開閉する)</param>
        /// <returns>Succeeded:正常 Cancelled:補正対象のブレースがない Failed:補正できないブレースがあった</returns>
        public Result Process_DoWork(SteelSystemCommon.ExecuteMode nExeMode)
        {
            // The log is opened here only for a standalone run, and CloseLog mirrors this. A
            // failed open returns before anything is logged.
            if (nExeMode == SteelSystemCommon.ExecuteMode.None && !LogOpen(DbDoc.PathName, "_BraceAdjust"))
            {
                return Result.Failed;
            }
            LogTrace(false, SteelLogOut.HeaderAdjustBrace, Properties.Resources.DETAIL_BRACEADJUST_LOG1);
            LogTrace(false, SteelLogOut.HeaderAdjustBrace, Properties.Resources.DETAIL_BRACEADJUST_LOG3);
            int nExclusion = (int)SteelDetailOption.enExclusion.All;
            // The third flag selects brace instances; the second call below, with the other flags,
            // gathers the members used as references.
            List<FamilyInstance> braces = GetExportTargetFamily(false, false, true, false, nExclusion);
            if (braces.Count == 0)
            {
                LogTrace(false, SteelLogOut.HeaderAdjustBrace, Properties.Resources.DETAIL_BRACEADJUST_ERR2);
                RvCommon.RvMessageBox.Info(Properties.Resources.DETAIL_BRACEADJUST_ERR2);
                CloseLog(nExeMode);
                return Result.Cancelled;
            }

            // 梁・柱の解析線(mm)
            Dictionary<ElementId, Line> beamLines = new Dictionary<ElementId, Line>();
            Dictionary<ElementId, Line> columnLines = new Dictionary<ElementId, Line>();
            foreach (FamilyInstance fi in GetExportTargetFamily(true, true, false, true, nExclusion))
            {
                Line line = GetAnalyticalLine(DbDoc, fi);
                // Members without an analytical line are left out. The rest are stored by id as
                // column or beam lines according to their family definition.
                if (line != null)
                {
                    (SteelDefine.Instance.GetFamilyDefine(fi).IsColumn() ? columnLines : beamLines)[fi.Id] = line;
                }
            }

            LogTrace(false, SteelLogOut.HeaderAdjustBrace, Properties.Resources.DETAIL_BRACEADJUST_LOG4);
            int nError = 0;
            foreach (FamilyInstance inst in braces)
            {
                SteelBrace brace = new SteelBrace(inst);
                StructuralInstanceUsage usage = brace.GetParamInstanceStructUsage();
                // Horizontal bracing is skipped with no log entry. Usages other than Brace and
                // KickerBracing are logged and skipped. Neither case counts as an error.
                if (usage == StructuralInstanceUsage.HorizontalBracing)
                {
                    continue;
                }
                if (usage != StructuralInstanceUsage.Brace && usage != StructuralInstanceUsage.KickerBracing)
                {
                    LogTrace(false, SteelLogOut.HeaderAdjustBrace, Properties.Resources.DETAIL_BRACEADJUST_ERR5, inst.Name, inst.Id.ToString());
                    continue;
                }
                XYZ start, end;
                // The points are read with the true flag, like the member lines, which
                // GetAnalyticalLine gives in mm, so the two can be compared.
                if (!brace.GetAnalyticalPoint(out start, out end, true))
                {
                    LogTrace(true, SteelLogOut.HeaderAdjustBrace, "ブレース(名前:{0} 要素ID:{1}) {2}", inst.Name, inst.Id.ToString(), Properties.Resources.DETAIL_BRACEADJUST_ERR3);
                    nError++;
                    continue;
                }
                List<ElementId> beams1 = FindOnLine(beamLines, start);
                List<ElementId> beams2 = FindOnLine(beamLines, end);
                // The set-back test runs before the beam search, so a brace on a set-back column
                // is skipped even when a beam would match.
                if (IsBraceSetBackColm(DbDoc, start, end, FindOnLine(columnLines, start), FindOnLine(columnLines, end)) == 1)
                {
                    LogTrace(false, SteelLogOut.HeaderAdjustBrace,
                        "ブレース(名前:{0} 要素ID:{1})がセットバック柱に取付くため調整除外します。", inst.Name, inst.Id.ToString());
                    continue;
                }
                Line beamLine;
                // No mid-span beam ids are known here, so only the beams found through each end
                // point are candidates.
                if (FindBraceToriBeam(out beamLine, DbDoc, start, end, null, null, beams1, beams2) == null)
                {
                    LogTrace(false, SteelLogOut.HeaderAdjustBrace,
                        "ブレース(名前:{0} 要素ID:{1})を補正基準とする梁が見つからないため調整除外します。", inst.Name, inst.Id.ToString());
                    continue;
                }
                // A vector derived from the beam line's end points is passed. ProcessBrace keeps
                // only its plan part and normalizes it, so the mm units of the line do not mix
                // with the brace's own coordinates.
                int nRet = ProcessBrace(DbDoc, inst, RvGeomFuncs.GetNormalVector(beamLine.GetEndPoint(0), beamLine.GetEndPoint(1)));
                if (nRet != 0)
                {
                    LogTrace(true, SteelLogOut.HeaderAdjustBrace, "ブレース(名前:{0} 要素ID:{1}) {2}(nRet={3})", inst.Name, inst.Id.ToString(),
                        Properties.Resources.DETAIL_BRACEADJUST_ERR4, nRet);
                    nError++;
                }
            }
            LogTrace(false, SteelLogOut.HeaderAdjustBrace, Properties.Resources.DETAIL_BRACEADJUST_LOG2);
            CloseLog(nExeMode);
            // Any error gives Failed, even though the other braces were still adjusted.
            return nError == 0 ? Result.Succeeded : Result.Failed;
        }

        private void CloseLog(SteelSystemCommon.ExecuteMode nExeMode)
        {
            if (nExeMode == SteelSystemCommon.ExecuteMode.None)
            {
                LogClose(true, true);
            }
        }

        /// <summary>
        /// 部材の解析線(mm。ない場合null)
        /// </summary>
        private static Line GetAnalyticalLine(Document doc, FamilyInstance fi)
        {
            XYZ start, end;
            if (!RvGeomFuncs.GetAnalyticalPoint(doc, fi, out start, out end, true))
            {
                return null;
            }
            // The points stay in mm to match what the callers compare against.
            return RvGeomFuncs.CreateBoundLine(start, end, false);
        }

        /// <summary>
        /// 解析線が点を通る部材
        /// </summary>
        private static List<ElementId> FindOnLine(Dictionary<ElementId, Line> lines, XYZ point)
        {
            // Every line passing through the point within AlwAnalysis is returned, so an end point
            // can match several members or none.
            return lines.Where(p => RvGeomFuncs.IsLineOnPoint(p.Value, point, RvGeomFuncs.AlwAnalysis, false)).Select(p => p.Key).ToList();
        }

        /// <summary>
        /// ブレースの端部がセットバック柱(解析線の始終点の平面位置が異なる柱)に取り付くかを判定する
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="start">ブレースの始点(mm)</param>
        /// <param name="end">ブレースの終点(mm)</param>
        /// <param name="clmIds1">始点が取り付く柱</param>
        /// <param name="clmIds2">終点が取り付く柱</param>
        /// <returns>1:セットバック柱に取り付く 0:取り付かない</returns>
        public static int IsBraceSetBackColm(Document doc, XYZ start, XYZ end, List<ElementId> clmIds1, List<ElementId> clmIds2)
        {
            // A column counts as set back when its analytical end points differ by more than
            // AlwAnalysis in X or in Y. The first such column among either end's columns returns
            // 1. Columns that cannot be resolved or have no line are ignored.
            foreach (ElementId id in clmIds1.Concat(clmIds2))
            {
                FamilyInstance fi = doc.GetElement(id) as FamilyInstance;
                Line line = fi == null ? null : GetAnalyticalLine(doc, fi);
                if (line != null)
                {
                    XYZ p0 = line.GetEndPoint(0);
                    XYZ p1 = line.GetEndPoint(1);
                    if (Math.Abs(p0.X - p1.X) > RvGeomFuncs.AlwAnalysis || Math.Abs(p0.Y - p1.Y) > RvGeomFuncs.AlwAnalysis)
                    {
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// ブレースの補正基準梁(端部が取り付く梁のうち、平面の向きがブレースに最も近い梁)を探す
        /// </summary>
        /// <param name="beamLine">[out]補正基準梁の解析線(mm)</param>
        /// <param name="doc">ドキュメント</param>
        /// <param name="start">ブレースの始点(mm)</param>
        /// <param name="end">ブレースの終点(mm)</param>
        /// <param name="brId1">始点が梁の中間に取り付く梁(ない場合null)</param>
        /// <param name="brId2">終点が梁の中間に取り付く梁(ない場合null)</param>
        /// <param name="brIds1">始点が取り付く梁</param>
        /// <param name="brIds2">終点が取り付く梁</param>
        /// <returns>補正基準梁の要素ID(ない場合null)</returns>
        public static ElementId FindBraceToriBeam(out Line beamLine, Document doc, XYZ start, XYZ end,
            ElementId brId1, ElementId brId2, List<ElementId> brIds1, List<ElementId> brIds2)
        {
            beamLine = null;
            // Only the plan component is compared, so the brace's slope does not affect the
            // choice. A brace with no plan length returns null.
            XYZ braceVec = new XYZ(end.X - start.X, end.Y - start.Y, 0);
            if (RvGeomFuncs.IsZero(braceVec.GetLength()))
            {
                return null;
            }
            braceVec = braceVec.Normalize();
            ElementId found = null;
            // Starting from cos 45 degrees means a beam must beat that bound, not just be the best
            // of the rest.
            double dBest = m_dToriBeamCos;
            // Mid-span ids come first, then the end-point lists. Nulls are dropped, and a beam
            // listed twice is simply evaluated twice.
            List<ElementId> candidates = new List<ElementId> { brId1, brId2 };
            candidates.AddRange(brIds1);
            candidates.AddRange(brIds2);
            foreach (ElementId id in candidates.Where(i => i != null))
            {
                FamilyInstance fi = doc.GetElement(id) as FamilyInstance;
                Line line = fi == null ? null : GetAnalyticalLine(doc, fi);
                if (line == null)
                {
                    continue;
                }
                XYZ beamVec = new XYZ(line.Direction.X, line.Direction.Y, 0);
                if (RvGeomFuncs.IsZero(beamVec.GetLength()))
                {
                    continue;
                }
                // The absolute value treats opposite beam directions as equal. Example: brace plan
                // (1,0) and beam (0.8,0.6) give 0.8. That beats 0.7071 and is kept unless a later
                // beam exceeds 0.8 by more than AlwVal.
                double dCos = Math.Abs(beamVec.Normalize().DotProduct(braceVec));
                // Requiring an improvement larger than AlwVal keeps the earlier candidate when two
                // beams are equally aligned.
                if (dCos > dBest + RvGeomFuncs.AlwVal)
                {
                    dBest = dCos;
                    found = id;
                    beamLine = line;
                }
            }
            return found;
        }

        /// <summary>
        /// ブレースを補正基準梁の向きにそろえる。始点を残し、終点を始点から梁の向きに引いた線上へ垂直に移す(高さは変えない)
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="inst">ブレース</param>
        /// <param name="braceVec">補正基準梁の向き</param>
        /// <returns>0:正常(補正不要を含む) -1:位置線がない -2:向きが平面にない -3:ブレースが梁と直交 -4:移動できない</returns>
        public static int ProcessBrace(Document doc, FamilyInstance inst, XYZ braceVec)
        {
            LocationCurve location = inst.Location as LocationCurve;
            if (location == null)
            {
                return -1;
            }
            // Only the plan part of braceVec is used, so a purely vertical direction returns -2.
            XYZ vec = new XYZ(braceVec.X, braceVec.Y, 0);
            if (RvGeomFuncs.IsZero(vec.GetLength()))
            {
                return -2;
            }
            vec = vec.Normalize();
            XYZ start = location.Curve.GetEndPoint(0);
            XYZ end = location.Curve.GetEndPoint(1);
            // dAlong is the brace's plan extent projected onto the beam direction, in feet.
            // Example: start (0,0,0), end (10,1,5) and direction (1,0) give dAlong 10 and a new
            // end (10,0,5), with the end height kept.
            double dAlong = (end.X - start.X) * vec.X + (end.Y - start.Y) * vec.Y;
            // A zero projection in mm means the brace is perpendicular to the beam in plan, where
            // no aligned end exists.
            if (RvGeomFuncs.IsZero(RvGeomFuncs.FeetToMm(dAlong)))
            {
                return -3;
            }
            XYZ newEnd = new XYZ(start.X + dAlong * vec.X, start.Y + dAlong * vec.Y, end.Z);
            // If the end already lies on the aligned line within AlwPnt, nothing is changed.
            if (RvGeomFuncs.IsEqualXYZ(RvGeomFuncs.FeetToMm(newEnd), RvGeomFuncs.FeetToMm(end), RvGeomFuncs.AlwPnt))
            {
                return 0;
            }
            try
            {
                // When the document is already modifiable, the caller's open transaction is used;
                // otherwise a transaction of its own wraps the change.
                if (doc.IsModifiable)
                {
                    location.Curve = Line.CreateBound(start, newEnd);
                    return 0;
                }
                using (Transaction tr = new Transaction(doc, "ブレース補正"))
                {
                    tr.Start();
                    location.Curve = Line.CreateBound(start, newEnd);
                    tr.Commit();
                }
            }
            catch (Autodesk.Revit.Exceptions.ApplicationException)
            {
                // Revit API exceptions raised while setting the curve or committing become -4.
                return -4;
            }
            return 0;
        }
    }
}
