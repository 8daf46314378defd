/*
 * Snaps steel members to nearby project levels without moving them, and links a folder of DWG
 * files into drafting views. For each column, girder, beam or brace, ChangeElementToNearbyFloor
 * finds the lowest and highest end heights in mm. It compares them with level elevations through
 * GetNearbyLevel, optionally within a tolerance and limited to a given list of levels. It then
 * rewrites the level and offset parameters so the geometry stays in place, and records each
 * changed member in an ElementToNearbyFloorInfo. The caller must have started the transaction.
 * LinkDwgToDraftingView opens its own transaction and rolls it all back on the first failed file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RvCommon;
using RvGeom;

namespace CreateSteelDetail
{
    /// <summary>
    /// 鉄骨詳細の共通関数(部材の近くのレベル、DWGリンク)
    /// </summary>
    public static partial class SteelCommonFuncs
    {
        /// <summary>
        /// 部材の近くのレベル情報
        /// </summary>
        public class ElementToNearbyFloorInfo
        {
            public FamilyInstance inst;                 //!< 部材
            public SteelDefine.ModelType mdType;        //!< 部材の種類
            /// <summary>
            /// For girders and braces, lvOrg1 and lvOrg2 both receive the same single reference
            /// level.
            /// </summary>
            public Level lvOrg1;                        //!< 元のレベル(柱脚／梁の参照レベル)
            public Level lvOrg2;                        //!< 元のレベル(柱頭／梁の参照レベル)
            /// <summary>
            /// For a column whose two ends resolve to the same level, only the end closer to that
            /// level keeps it, and the other stays null.
            /// </summary>
            public Level lvNear1;                       //!< 近くのレベル(柱脚／梁の低い端、ない場合null)
            public Level lvNear2;                       //!< 近くのレベル(柱頭／梁の高い端、ない場合null)
        }

        /// <summary>
        /// 高さに最も近いレベルを取得する
        /// </summary>
        /// <param name="dOfs">[out]レベルからの高さ(mm、ない場合NaN)</param>
        private static Level GetNearbyLevel(RvLevelManager levelMgr, double dHeight, double dAlw, bool bUseAlw, List<Level> permissionLevelList, out double dOfs)
        {
            // The scan returns the closest permitted level and its signed offset, or null and NaN
            // when no level qualifies, for example when every level is filtered out.
            Level nearLevel = null;
            dOfs = double.NaN;
            foreach (Level level in levelMgr.Values)
            {
                // Levels are matched to the permission list by Id, and a null list lets every
                // level compete.
                if (permissionLevelList != null && !permissionLevelList.Any(lv => lv.Id == level.Id))
                {
                    continue;
                }
                // The offset is signed height minus elevation: a height of 3050 mm over a level at
                // 3000 mm gives d = 50, which becomes the new offset from that level.
                double d = dHeight - RvGeomFuncs.FeetToMm(level.Elevation);
                // A candidate is rejected when it lies outside the tolerance (with a tolerance of
                // 100, d = 150 is dropped) or when it is not strictly closer than the current
                // best, so on a tie the level met first in levelMgr order wins.
                if ((bUseAlw && Math.Abs(d) > dAlw) || (nearLevel != null && Math.Abs(d) >= Math.Abs(dOfs)))
                {
                    continue;
                }
                nearLevel = level;
                dOfs = d;
            }
            return nearLevel;
        }

        /// <summary>
        /// 柱の柱脚・柱頭のレベルに近いレベルを取得する
        /// </summary>
        /// <param name="info">[out]レベル情報</param>
        /// <param name="dOfs1">[out]柱脚の近くのレベルからの高さ(mm)</param>
        /// <param name="dOfs2">[out]柱頭の近くのレベルからの高さ(mm)</param>
        /// <param name="levelMgr">レベル管理</param>
        /// <param name="mdType">部材の種類</param>
        /// <param name="inst">柱</param>
        /// <param name="dAlwHigh">レベル丸め許容値(mm)</param>
        /// <param name="bHighRangeOK">許容値内のレベルに限る場合true</param>
        /// <param name="colmEdge">対象の端部(0:柱脚 1:柱頭 2:両端)</param>
        /// <param name="permissionLevelList">対象のレベル(nullの場合全レベル)</param>
        /// <returns>1:近くのレベルあり 0:なし</returns>
        public static int GetColumnNearbyFloor(ref ElementToNearbyFloorInfo info, out double dOfs1, out double dOfs2, RvLevelManager levelMgr,
            SteelDefine.ModelType mdType, FamilyInstance inst, double dAlwHigh, bool bHighRangeOK, int colmEdge, List<Level> permissionLevelList)
        {
            // The whole info record is overwritten, and the original levels are always read from
            // the base and top parameters, whichever way the heights are found below.
            info.inst = inst;
            info.mdType = mdType;
            info.lvOrg1 = RvSteel.RvSteel.GetLevel(inst, BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
            info.lvOrg2 = RvSteel.RvSteel.GetLevel(inst, BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
            info.lvNear1 = info.lvNear2 = null;
            dOfs1 = dOfs2 = double.NaN;

            // Index 0 holds the lower (base) height and index 1 the upper (top) height, both in
            // mm.
            double[] dHeight = new double[2];
            LocationCurve curve = inst.Location as LocationCurve;
            if (curve != null)
            {
                // With a location curve, Min and Max of the two endpoint Z values are taken, so
                // the base always maps to the lower end whichever endpoint comes first.
                dHeight[0] = RvGeomFuncs.FeetToMm(Math.Min(curve.Curve.GetEndPoint(0).Z, curve.Curve.GetEndPoint(1).Z));
                dHeight[1] = RvGeomFuncs.FeetToMm(Math.Max(curve.Curve.GetEndPoint(0).Z, curve.Curve.GetEndPoint(1).Z));
            }
            else
            {
                // Without a curve, the heights need both levels, so a missing base or top level
                // ends the search with result 0 and NaN offsets.
                if (info.lvOrg1 == null || info.lvOrg2 == null)
                {
                    return 0;
                }
                // Elevation and offset are both in feet and are added before conversion: a level
                // at 10 ft with a 1 ft offset gives 11 ft, about 3352.8 mm.
                dHeight[0] = RvGeomFuncs.FeetToMm(info.lvOrg1.Elevation + inst.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM).AsDouble());
                dHeight[1] = RvGeomFuncs.FeetToMm(info.lvOrg2.Elevation + inst.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM).AsDouble());
            }
            // colmEdge 0 handles only the base and 1 only the top; any other value, such as 2,
            // handles both ends.
            if (colmEdge != 1)
            {
                info.lvNear1 = GetNearbyLevel(levelMgr, dHeight[0], dAlwHigh, bHighRangeOK, permissionLevelList, out dOfs1);
            }
            if (colmEdge != 0)
            {
                info.lvNear2 = GetNearbyLevel(levelMgr, dHeight[1], dAlwHigh, bHighRangeOK, permissionLevelList, out dOfs2);
            }
            // 柱脚と柱頭が同じレベルになる場合は、レベルに近い端だけとする
            if (info.lvNear1 != null && info.lvNear2 != null && info.lvNear1.Id == info.lvNear2.Id)
            {
                // On equal distances the base keeps the level: a base 50 mm away against a top 80
                // mm away drops the top and sets dOfs2 to NaN.
                if (Math.Abs(dOfs1) <= Math.Abs(dOfs2))
                {
                    info.lvNear2 = null;
                    dOfs2 = double.NaN;
                }
                else
                {
                    info.lvNear1 = null;
                    dOfs1 = double.NaN;
                }
            }
            // The result is 1 if either end found a level, so a column can be changed at one end
            // only.
            return (info.lvNear1 != null || info.lvNear2 != null) ? 1 : 0;
        }

        /// <summary>
        /// 梁・ブレースの端部のレベルに近いレベルを取得する
        /// </summary>
        /// <param name="info">[out]レベル情報</param>
        /// <param name="dOfs1">[out]低い端の近くのレベルからの高さ(mm)</param>
        /// <param name="dOfs2">[out]高い端の近くのレベルからの高さ(mm)</param>
        /// <param name="levelMgr">レベル管理</param>
        /// <param name="mdType">部材の種類</param>
        /// <param name="inst">部材(nullの場合steelの部材)</param>
        /// <param name="steel">部材(nullの場合instから作る)</param>
        /// <param name="dHighAlw">レベル丸め許容値(mm)</param>
        /// <param name="bHighRangeOK">許容値内のレベルに限る場合true</param>
        /// <param name="permissionLevelList">対象のレベル(nullの場合全レベル)</param>
        /// <returns>1:低い端の近くのレベルあり 0:なし</returns>
        public static int GetGirderBraceNearbyFloor(ref ElementToNearbyFloorInfo info, out double dOfs1, out double dOfs2, RvLevelManager levelMgr,
            SteelDefine.ModelType mdType, FamilyInstance inst, RvSteel.RvSteel steel, double dHighAlw, bool bHighRangeOK, List<Level> permissionLevelList)
        {
            // When no wrapper is passed one is built from inst, and info.inst is taken from the
            // wrapper so both sources give the same record.
            if (steel == null)
            {
                steel = new RvSteel.RvSteel(inst);
            }
            info.inst = steel.FamilyInstance;
            info.mdType = mdType;
            // A framing member has one reference level, so both original-level fields get it.
            info.lvOrg1 = info.lvOrg2 = steel.GetInstanceReferenceLevel();
            info.lvNear1 = info.lvNear2 = null;
            dOfs1 = dOfs2 = double.NaN;

            XYZ start, end;
            // If the endpoints cannot be read, the result is 0 with null levels and NaN offsets.
            if (!steel.GetLocationPoint(out start, out end))
            {
                return 0;
            }
            // The low end goes to lvNear1 and the high end to lvNear2. Unlike columns, the two are
            // not deduplicated and may be the same level.
            info.lvNear1 = GetNearbyLevel(levelMgr, RvGeomFuncs.FeetToMm(Math.Min(start.Z, end.Z)), dHighAlw, bHighRangeOK, permissionLevelList, out dOfs1);
            info.lvNear2 = GetNearbyLevel(levelMgr, RvGeomFuncs.FeetToMm(Math.Max(start.Z, end.Z)), dHighAlw, bHighRangeOK, permissionLevelList, out dOfs2);
            // Only the low end decides the result, because the caller re-hosts the member on
            // lvNear1 alone.
            return (info.lvNear1 != null) ? 1 : 0;
        }

        /// <summary>
        /// 部材の参照レベルを近くのレベルに変更する。部材の位置は変えずにオフセットを変更する
        /// </summary>
        /// <param name="changeElems">[out]変更した部材</param>
        /// <param name="retMessage">[out]エラーメッセージ</param>
        /// <param name="doc">ドキュメント</param>
        /// <param name="levelMgr">レベル管理</param>
        /// <param name="elements">対象の部材</param>
        /// <param name="dLevelAlw">レベル丸め許容値(mm)</param>
        /// <param name="bUseLevelAlw">許容値内のレベルに限る場合true</param>
        /// <param name="trans">開始済みのトランザクション</param>
        /// <param name="colmEdge">柱の対象端部(0:柱脚 1:柱頭 2:両端)</param>
        /// <param name="assignLevels">指定レベル(空の場合全レベル)</param>
        /// <param name="bForce">指定レベルに許容値によらず変更する場合true</param>
        /// <returns>0:正常 負:エラー</returns>
        public static int ChangeElementToNearbyFloor(ref List<ElementToNearbyFloorInfo> changeElems, ref string retMessage, Document doc, RvLevelManager levelMgr,
            List<FamilyInstance> elements, double dLevelAlw, bool bUseLevelAlw, Transaction trans, int colmEdge, List<Level> assignLevels, bool bForce)
        {
            // The list is cleared first, so an early error return leaves it empty. On the -2 path
            // it holds the members changed before the exception.
            changeElems.Clear();
            // The parameter writes need an open transaction. This method never commits or rolls
            // back; the caller decides what happens to the changes.
            if (trans == null || trans.GetStatus() != TransactionStatus.Started)
            {
                retMessage = "トランザクションが開始されていません。";
                return -1;
            }
            // An empty assignment list means every level is a candidate, passed on as a null
            // permission list.
            List<Level> permissionLevels = (assignLevels.Count > 0) ? assignLevels : null;
            // The tolerance is dropped only when specific levels are given and bForce is set. For
            // example, bUseLevelAlw true, two listed levels and bForce true give bUseAlw false, so
            // the nearest listed level is used however far it is.
            bool bUseAlw = bUseLevelAlw && !(permissionLevels != null && bForce);
            try
            {
                foreach (FamilyInstance inst in elements)
                {
                    ElementToNearbyFloorInfo info = new ElementToNearbyFloorInfo();
                    double dOfs1, dOfs2;
                    bool bChange = false;
                    SteelDefine.ModelType mdType = SteelDefine.Instance.GetModelType(inst);
                    if (mdType == SteelDefine.ModelType.Column || mdType == SteelDefine.ModelType.RCColumn)
                    {
                        // Steel columns that report themselves as posts are recorded with the Post
                        // type. RC columns keep their own type.
                        if (mdType == SteelDefine.ModelType.Column && new SteelColm(inst).IsPost())
                        {
                            mdType = SteelDefine.ModelType.Post;
                        }
                        // Members with no nearby level at either end are skipped and not recorded.
                        if (GetColumnNearbyFloor(ref info, out dOfs1, out dOfs2, levelMgr, mdType, inst, dLevelAlw, bUseAlw, colmEdge, permissionLevels) != 1)
                        {
                            continue;
                        }
                        // Each end is updated on its own. A null lvNear (an end not targeted,
                        // deduplicated away or out of tolerance) leaves that end's parameters as
                        // they were, and bChange becomes true if either end changed.
                        bChange |= SetLevelAndOffset(inst, BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM, info.lvNear1, dOfs1);
                        bChange |= SetLevelAndOffset(inst, BuiltInParameter.FAMILY_TOP_LEVEL_PARAM, BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM, info.lvNear2, dOfs2);
                    }
                    else if (mdType == SteelDefine.ModelType.Girder || mdType == SteelDefine.ModelType.Beam || mdType == SteelDefine.ModelType.Brace)
                    {
                        if (GetGirderBraceNearbyFloor(ref info, out dOfs1, out dOfs2, levelMgr, mdType, inst, null, dLevelAlw, bUseAlw, permissionLevels) != 1)
                        {
                            continue;
                        }
                        // The endpoints are read before the reference level changes, so the start
                        // elevation is computed against the new level: a start at 3100 mm with a
                        // new level at 3000 mm gives 100 mm.
                        XYZ start = ((LocationCurve)inst.Location).Curve.GetEndPoint(0);
                        XYZ end = ((LocationCurve)inst.Location).Curve.GetEndPoint(1);
                        bChange = SetLevelAndOffset(inst, BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM, BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION, info.lvNear1, RvGeomFuncs.FeetToMm(start.Z - info.lvNear1.Elevation));
                        // The end elevation is written only after the level actually changed. It
                        // stays in feet because Z and Elevation are both feet, so no mm conversion
                        // is needed.
                        if (bChange)
                        {
                            inst.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION).Set(end.Z - info.lvNear1.Elevation);
                        }
                    }
                    if (bChange)
                    {
                        // Only members whose parameters were really rewritten are returned.
                        changeElems.Add(info);
                    }
                }
            }
            catch (Exception ex)
            {
                // The first exception stops the loop with -2. Changes already made remain in the
                // caller's transaction.
                retMessage = ex.Message;
                return -2;
            }
            return 0;
        }

        /// <summary>
        /// レベルとオフセット(mm)を設定する(レベルが同じ場合は設定しない)
        /// </summary>
        /// <returns>設定した場合true</returns>
        private static bool SetLevelAndOffset(FamilyInstance inst, BuiltInParameter levelParam, BuiltInParameter offsetParam, Level level, double dOfs)
        {
            // The method does nothing and returns false when the target level is null, the
            // parameter is missing or it already points at this level; the offset is then left
            // untouched too.
            Parameter pmLevel = inst.get_Parameter(levelParam);
            if (level == null || pmLevel == null || pmLevel.AsElementId() == level.Id)
            {
                return false;
            }
            pmLevel.Set(level.Id);
            // The level is set before the offset, and the offset is converted from mm to feet.
            inst.get_Parameter(offsetParam).Set(RvGeomFuncs.MmToFeet(dOfs));
            return true;
        }

        /// <summary>
        /// フォルダのDWGファイルを、ファイルごとに作成した製図ビューにリンクする
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="sViewOrgName">複製元の製図ビューのビュータイプ名</param>
        /// <param name="sViewNewName">製図ビューのビュータイプ名(ない場合は複製元から作る)</param>
        /// <param name="sFolderPath">DWGファイルのフォルダ</param>
        /// <param name="sErrMsg">[out]エラーメッセージ</param>
        /// <param name="option">サブフォルダを対象とするか</param>
        /// <returns>処理結果</returns>
        public static Result LinkDwgToDraftingView(Document doc, string sViewOrgName, string sViewNewName, string sFolderPath, out string sErrMsg, SearchOption option)
        {
            sErrMsg = string.Empty;
            string[] dwgFiles;
            try
            {
                // Errors from the file search, such as a missing folder or denied access, are
                // turned into a message and Result.Failed.
                dwgFiles = Directory.GetFiles(sFolderPath, "*.dwg", option);
            }
            catch (Exception ex)
            {
                sErrMsg = string.Format("フォルダ[{0}]からDWGファイルを検索できませんでした({1})", sFolderPath, ex.Message);
                return Result.Failed;
            }
            // A folder with no DWG files counts as a failure, not as an empty success.
            if (dwgFiles.Length <= 0)
            {
                sErrMsg = string.Format("フォルダ[{0}]にDWGファイルがありません。", sFolderPath);
                return Result.Failed;
            }

            RvViewFamily viewFamily = new RvViewFamily(doc);
            using (Transaction trans = new Transaction(doc, "DWGリンク"))
            {
                trans.Start();
                // An existing type with the new name is reused. Otherwise one is duplicated from
                // the original type, and if neither is available the transaction is rolled back.
                ViewFamilyType viewType = viewFamily.GetViewFamilyType(ViewFamily.Drafting, sViewNewName);
                ViewFamilyType orgType = viewFamily.GetViewFamilyType(ViewFamily.Drafting, sViewOrgName);
                if (viewType == null && orgType != null)
                {
                    viewType = viewFamily.DuplicateViewFamilyType(orgType, sViewNewName, trans);
                }
                if (viewType == null)
                {
                    sErrMsg = string.Format("製図ビューのビュータイプ[{0}]を作成できませんでした。", sViewNewName);
                    trans.RollBack();
                    return Result.Failed;
                }
                // Each DWG is imported into its own view only and placed at the origin.
                DWGImportOptions options = new DWGImportOptions();
                options.ThisViewOnly = true;
                options.Placement = ImportPlacement.Origin;
                foreach (string sFile in dwgFiles)
                {
                    // Each drafting view is named after the file name without its extension.
                    ViewDrafting view = viewFamily.CreateViewDrafting(viewType, Path.GetFileNameWithoutExtension(sFile), trans);
                    ElementId linkId;
                    // A failure to create a view or link a file rolls back the whole transaction,
                    // including earlier views, links and any duplicated view type.
                    if (view == null || !doc.Link(sFile, options, view, out linkId))
                    {
                        sErrMsg = string.Format("[{0}]をリンクできませんでした。", sFile);
                        trans.RollBack();
                        return Result.Failed;
                    }
                }
                // The transaction is committed only after every file has been linked.
                trans.Commit();
            }
            return Result.Succeeded;
        }
    }
}
