/*
 * Drives the editing stage of a steel import into the Revit document. EditMain reads the linked
 * structural data, removes previously generated detail members, loads family symbols and collects
 * the existing steel column and framing instances. It then edits columns, girders, braces and
 * detail members, sets detail weights and builds assemblies, advancing one shared progress bar and
 * stopping on cancel or on any failed step except the confirmation view. Column editing pairs each
 * imported column or post with an EditInfo, then passes those parallel lists through
 * EditColumnsMain once per phase. Each phase runs one handler per column inside one transaction,
 * retrying once without the elements that failed, while the handlers write parameters in
 * sub-transactions.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using System.Windows.Forms.VisualStyles;
using static SteelSystemCommon;
using RvCommon;
using RvGeom;
using System.Collections;
using System.Drawing.Imaging;
using Autodesk.Revit.ApplicationServices;
using static CreateSteelDetail.SteelCommandBase;
using Autodesk.Revit.Exceptions;
using CreateSteelDetail.Properties;
using System.Linq;
using static CreateSteelDetail.SteelCommonConst;

namespace CreateSteelDetail
{
    internal partial class SteelImport : SteelCommandBase, IDisposable
    {
        /// <summary>
        /// 編集メイン処理
        /// </summary>
        private ErrorCode EditMain(ExecuteMode nExeMode)
        {
            // result holds both the int returned by DeleteRegenerateMember and the Retcode values
            // from the view, detail and weight steps.
            int result;
            using (var prgBar = new RvTreadProgressBar())
            {
                string title = (nExeMode == ExecuteMode.ReadStb) ? "すけるTON ⇒ Revitインポート" : "インポート処理";
                prgBar.SetInfo(title, Resources.IMP_PROG_STB_READ, 0, 100, 0, true);
                var hWindow = RvCommonFuncs.GetRevitWindowHandle();
                prgBar.Show(hWindow);              // プログレスバー表示


                // --- 計算書読込 --------------------------------------------------------------------
                if (!LoadStb())
                {
                    Process_Error("すけるTON連携データ読み込みに失敗", null);
                    return ErrorCode.LoadStb;
                }
                // Cancel is checked after each step, so the import stops before starting the next
                // one.
                if (prgBar.Canceled)
                    return ErrorCode.Cancel;            // メモリの開放は呼出し側で行う

                // --- 以前作成した要素の削除(詳細部材) ------------------------------------------------------------
                int nDelPos = this.m_prgAdd + (int)(this.m_prgPower * 15);
                // Progress positions are m_prgAdd plus a share of m_prgPower; with m_prgAdd 0 and
                // m_prgPower 1.0 the BPL view step shows 20, columns span 30 to 50, girders 50 to
                // 70, braces 70 to 80 and details 80 to 90.
                prgBar.SetPos(Resources.IMP_PROG_DELETE_DETAIL, nDelPos);
                // DeleteRegenerateMember signals an abort by returning -1, which is handled the
                // same way as a click on cancel.
                result = DeleteRegenerateMember(prgBar);
                if (prgBar.Canceled || result == -1)
                    return ErrorCode.Cancel;			// メモリの開放は呼出し側で行う

                int nextPos = this.m_prgAdd + (int)(this.m_prgPower * 10);
                prgBar.SetPos(Resources.IMP_PROG_CREATE_SYMBOL, nextPos);
                // A failure here ends the import with LoadFamilySymbol before any member is
                // edited.
                if (!LoadFamilySymbol(prgBar)) // --- 鉄骨のファミリシンボルを作成する  --------------------------------------------------
                {
                    Process_Error("LoadFamilySymbol失敗", null);
                    return ErrorCode.LoadFamilySymbol;
                }
                if (prgBar.Canceled)
                    return ErrorCode.Cancel;            // メモリの開放は呼出し側で行う

                // --- 鉄骨柱の属性情報を編集 (第2パス処理の詳細部材・スリーブ・設備など編集用に先に鉄骨をセットしておく) -------------
                List<Element> columnElements = FetchElements(typeof(FamilyInstance), BuiltInCategory.OST_StructuralColumns);
                // RC column families are rejected before the Column and Post tests, so a family
                // matching both is never added to ListColumnElems.
                for (int cnt = 0; cnt < columnElements.Count; cnt++)
                {
                    var fi = (FamilyInstance)columnElements[cnt];
                    if (SteelDefine.Instance.IsStbExportFamily(fi, SteelDefine.ModelType.RCColumn))
                        continue;

                    if (SteelDefine.Instance.IsStbExportFamily(fi, SteelDefine.ModelType.Column))
                        ListColumnElems.Add(fi);
                    else if (SteelDefine.Instance.IsStbExportFamily(fi, SteelDefine.ModelType.Post))
                        ListColumnElems.Add(fi);
                }

                // --- 鉄骨梁の属性情報を編集 (第2パス処理の詳細部材・スリーブ・設備など編集用に先に鉄骨をセットしておく) -------------
                List<Element> girderElements = FetchElements(typeof(FamilyInstance), BuiltInCategory.OST_StructuralFraming);         // カテゴリ:構造フレーム -2001320
                // Only framing instances recognised as Girder or Beam families go into
                // ListGirderElems; other framing in the category is ignored.
                for (int cnt = 0; cnt < girderElements.Count; cnt++)
                {
                    var fi = (FamilyInstance)girderElements[cnt];

                    if (SteelDefine.Instance.IsStbExportFamily(fi, SteelDefine.ModelType.Girder))
                        ListGirderElems.Add(fi);
                    else if (SteelDefine.Instance.IsStbExportFamily(fi, SteelDefine.ModelType.Beam))
                        ListGirderElems.Add(fi);
                }


                // --- BPL確認用ビュー作成 -----------------------------------------------------------
                nextPos = this.m_prgAdd + (int)(this.m_prgPower * 20);
                prgBar.SetPos("BPL確認用ビュー作成中･･･", nextPos);
                // The default view name applies except in a standard import with a selection,
                // which switches to the selection-specific name.
                string bplViewName = SystemCommon.GetParamValue(ParamKey.BPL_CONFVIEW_NAME);
                // The BPL confirmation view is built only in a standard import; other modes drop
                // any view object left from an earlier run, so later steps see null.
                if (ProcessMode == enProcessMode.ImportStd)
                {
                    if (SelectElemList.Count > 0)
                    {
                        bplViewName = SystemCommon.GetParamValue(ParamKey.BPL_CONFVIEW_NAME_SEL);
                    }

                    // An existing view object is reused and re-initialised with the current
                    // document and view name.
                    if (ConfimationView == null)
                        ConfimationView = new SteelConfimationView();
                    result = ConfimationView.Init(DbDoc, bplViewName);
                    if (result != Retcode.Normal)
                    {
                        ConfimationView = null;                 // ビュー作成に失敗しても作業を続ける
                        LogTrace(true, SteelLogOut.HeaderEditBase, Resources.IMP_BPL_VIEW_ERR1);
                    }
                }
                else
                {
                    if (ConfimationView != null)
                        ConfimationView = null;
                }

                if (prgBar.Canceled)
                    return ErrorCode.Cancel;

                // --- 柱編集 -----------------------------------------------------------------------------
                nextPos = this.m_prgAdd + (int)(this.m_prgPower * 30);
                // nextPos2 is the end of the sub-range handed to the step; each following step
                // starts where the previous one ended.
                int nextPos2 = this.m_prgAdd + (int)(this.m_prgPower * 50);
                prgBar.SetPos(Resources.IMP_PROG_EDIT_COLM, nextPos);
                // A false return from EditColumns reflects only the last column pass that ran, so
                // a failure in an earlier pass that is only logged does not stop the import.
                if (!EditColumns(prgBar, nextPos2))
                {
                    Process_Error(Resources.IMP_COLM_ERR2, null);
                    return ErrorCode.EditColumns;
                }
                if (prgBar.Canceled)
                    return ErrorCode.Cancel;


                // 梁編集(@STB_v2)2025/03/11曲げ状態フラグを梁編集データに埋め込む事にしたので処理修正
                List<FamilyInstance> addInfoGirdReloadList = new List<FamilyInstance>();        //曲げの状態で追加処理が必要なリストが出力
                // The list is filled by this call with girders that need extra processing for
                // their bending state and is then handed to EditBraces.
                EditBracesCollect(null, null, addInfoGirdReloadList);   //データはここに戻ってくる
                // One SteelFrameAllowJoint is built for the document before girder editing and is
                // passed to the brace step.
                SteelFrameAllowJoint allowJoint = new SteelFrameAllowJoint(DbDoc);
                nextPos = nextPos2;
                nextPos2 = this.m_prgAdd + (int)(this.m_prgPower * 70);
                prgBar.SetPos(Resources.IMP_PROG_EDIT_GIRDER, nextPos);
                {
                    if (!EditGirders(prgBar, nextPos2))
                    {
                        Process_Error(Resources.IMP_GIRDER_ERR2, null);
                        return ErrorCode.EditGirders;
                    }
                }
                if (prgBar.Canceled)
                    return ErrorCode.Cancel;

                // 小梁編集
                nextPos = nextPos2;
                nextPos2 = this.m_prgAdd + (int)(this.m_prgPower * 80);
                prgBar.SetPos(Resources.IMP_PROG_EDIT_BRACE, nextPos);
                {
                    if (!EditBraces(prgBar, nextPos2, allowJoint, addInfoGirdReloadList))
                    {
                        Process_Error(Resources.IMP_BRACE_ERR2, null);
                        return ErrorCode.EditBraces;
                    }
                }
                if (prgBar.Canceled)
                    return ErrorCode.Cancel;


                // --- 詳細部材の編集 --------------------------
                nextPos = nextPos2;
                nextPos2 = this.m_prgAdd + (int)(this.m_prgPower * 90);
                prgBar.SetPos(string.Format(Resources.IMP_PROG_EDIT_DETAIL, "本柱"), nextPos);
                // Detail elements are created only after columns, girders and braces have all been
                // edited without error.
                result = CreateDetailElement(prgBar, nextPos2);
                if (result != Retcode.Normal)
                {
                    Process_Error(Resources.IMP_DETAIL_ERR1, null);
                    return ErrorCode.EditDetail;
                }
                if (prgBar.Canceled)
                    return ErrorCode.Cancel;

                // --- 詳細部材の重量設定 --------------------------
                prgBar.SetPos("詳細部材の重量設定中･･･", nextPos2);

                // Any negative result from the weight step ends the import as a cancel, not as a
                // specific error code.
                result = SetDetailElementWeight(prgBar);
                if (result < 0)
                    return ErrorCode.Cancel;

                // --- 詳細部材のアセンブリ化 --------------------------
                nextPos = nextPos2;
                // The flag only chooses the progress label; CreateDetailAssembly receives the
                // CreateAssembly option from SteelDetailOption instead.
                if (EditCreateFlagMgr.Get(CreateFlagKind.DetailIsAssembly))
                {
                    prgBar.SetPos("アセンブリ化・ホストＩＤ保持中･･･", nextPos);
                    prgBar.SetSubRange("アセンブリ化・ホストＩＤ保持中･･･", 0, 6, 0);
                }
                else
                {
                    prgBar.SetPos("ホストＩＤ保持中･･･", nextPos);
                    prgBar.SetSubRange("ホストＩＤ保持中･･･", 0, 6, 0);
                }

                // Any error code from the assembly step is passed back to the caller unchanged.
                var assemErr = CreateDetailAssembly(prgBar, SteelDetailOption.Instance.CreateAssembly);
                if (assemErr != ErrorCode.Success)
                    return assemErr;

                // --- １００％ --------------------------
                nextPos = this.m_prgAdd + (int)(this.m_prgPower * 100);
                prgBar.SetPos(Resources.IMP_PROG_END, nextPos);
            }

            // Success is returned only after every step above passed and no cancel was seen.
            return ErrorCode.Success;
        }


        // 柱編集
        private bool EditColumns(RvTreadProgressBar prgBar, int nEndPos, bool bBaseNew = false)
        {
            var result = true;

            // 基本データの一括取得
            var steelColumns = new List<SteelColm>();
            var editInfos = new List<EditInfo>();
            // Both lists are filled in step, so index n of each describes the same column; an
            // entry in editInfos is null when the column's node IDs could not be read.
            int nColumns = EditColumnsGetInfo(steelColumns, editInfos);
            // No editable columns means there is nothing to do, which counts as success.
            if (nColumns == 0)
                return true;

            // プログレスバー
            prgBar.Message = Resources.IMP_PROG_EDIT_COLM;

            // ログ
            LogTraceDateAndMemory(false, SteelLogOut.HeaderEditColumn, "【柱編集開始】({0}本)", nColumns);

            // 柱端部
            var skipElementIds = new HashSet<ElementId>();
            // Phase 1 runs whatever the Column flag is, because it also records the panel zone
            // state that the later panel zone pass reads from EditInfo.
            result = EditColumnsMain(prgBar, steelColumns, editInfos, skipElementIds, EditColumnEdgePhase1, "端部情報1設定");
            // On cancel the current result is returned; EditMain checks Canceled itself and
            // reports Cancel.
            if (prgBar.Canceled)
                return result;

            // Phase 2 and the GPL thickness pass run only when column editing is enabled;
            // skipElementIds is not cleared before phase 2, so columns that failed in phase 1 are
            // skipped there too.
            if (EditCreateFlagMgr.Get(CreateFlagKind.Column))
            {
                // アタッチ、天端オフセット
                result = EditColumnsMain(prgBar, steelColumns, editInfos, skipElementIds, EditColumnEdgePhase2, "端部情報2設定");
                if (prgBar.Canceled)
                    return result;

                // GPL厚
                skipElementIds.Clear();		// スキップする要素
                // The skip set is cleared before the GPL, panel zone and base plate passes, so
                // each of them starts again with every column.
                result = EditColumnsMain(prgBar, steelColumns, editInfos, skipElementIds, EditColumnGPLThick, "GPL厚設定");
                if (prgBar.Canceled)
                    return result;
            }

            // 仕口
            if (EditCreateFlagMgr.Get(CreateFlagKind.Panelzone))
            {
                skipElementIds.Clear();		// スキップする要素
                result = EditColumnsMain(prgBar, steelColumns, editInfos, skipElementIds, EditColumnPanelZone, "仕口作成");
                if (prgBar.Canceled)
                    return result;
            }

            // ベースＰＬ編集
            if (EditCreateFlagMgr.Get(CreateFlagKind.BasePlate))
            {
                skipElementIds.Clear();     // スキップする要素
                result = EditColumnsMain(prgBar, steelColumns, editInfos, skipElementIds, EditColumnBasePlate, "ベースPL編集");
                if (prgBar.Canceled)
                    return result;
                
                // @ディテCSV対応 [ボルト系族タイプ名の水平ボルトを強制設定] 2024.09.05
                result = EditColumsSetBoltFamilySymbol();
            }

            // result holds the outcome of the last pass that ran, or of the bolt symbol step when
            // base plate editing is enabled.
            return result;
        }

        // 柱編集対象の要素の情報を作成
        private int EditColumnsGetInfo(IList<SteelColm> steelColumns, IList<EditInfo> editInfos)
        {
            // Columns come first, then posts, all appended to the same lists, so the returned
            // count covers matched steel members of both kinds.
            foreach (CCalStbColumnCLI stbColm in m_stbModel.GetMembers().GetColumns().GetColumns())
            {
                var steelColm = GetSteelColumn(stbColm);
                // Members with no matching steel column instance are skipped entirely and add no
                // list entry.
                if (steelColm == null)
                    continue;
                if (SteelDefine.Instance.IsStbExportFamily(steelColm.FamilyInstance, SteelDefine.ModelType.RCColumn))
                    continue;
                // The EditInfo is appended even when it is null, which keeps both lists aligned by
                // index.
                var editInfo = EditColumnsCreateEditInfo(SteelDefine.ModelType.Column, stbColm, steelColm);
                steelColumns.Add(steelColm);
                editInfos.Add(editInfo);
            }
            foreach (CCalStbPostCLI stbPost in m_stbModel.GetMembers().GetPosts().GetPosts())
            {
                var steelColm = GetSteelColumn(stbPost);
                if (steelColm == null)
                    continue;
                if (SteelDefine.Instance.IsStbExportFamily(steelColm.FamilyInstance, SteelDefine.ModelType.RCColumn))
                    continue;
                // A post is accepted where a CCalStbColumnCLI is expected, so posts take the same
                // EditInfo path as columns.
                var editInfo = EditColumnsCreateEditInfo(SteelDefine.ModelType.Post, stbPost, steelColm);
                steelColumns.Add(steelColm);
                editInfos.Add(editInfo);
            }

            return steelColumns.Count;
        }

        // 柱編集用の構造フレーム、指定端部データの作成と取得
        public EditInfo EditColumnsCreateEditInfo(SteelDefine.ModelType type, CCalStbColumnCLI stbColm, SteelColm steelColm)
        {
            var editInfo = new EditInfo();
            editInfo.stbColm = stbColm;

            // A section ID of zero or less leaves stbSecColmS null, which also skips the base
            // plate lookup below.
            int secId = stbColm.GetIdSection();

            if (0 < secId)
                editInfo.stbSecColmS = m_stbModel.GetSections().GetSecColumnS(secId);

            // Index 0 is the bottom end and index 1 the top end in every two-element array of
            // EditInfo.
            editInfo.nIdNode[0] = stbColm.GetIdNodeBottom();
            editInfo.nIdNode[1] = stbColm.GetIdNodeTop();
            // Both node IDs must be at least 1; otherwise the column is logged and gets a null
            // EditInfo, so every column pass skips it.
            if (editInfo.nIdNode[0] < 1 || editInfo.nIdNode[1] < 1)
            {
                LogTrace(true, SteelLogOut.HeaderEditColumn, "柱[{0}]の始端・終端節点ID取得に失敗しました。([0]={1} [1]={2})", steelColm.FamilyInstance.Id, editInfo.nIdNode[0], editInfo.nIdNode[1]);
                return null;
            }

            // GetCheckXYZ builds each end offset from the separate X, Y and Z offset values.
            editInfo.offset[0] = RvGeomFuncs.GetCheckXYZ(stbColm.GetOffsetBottomX(), stbColm.GetOffsetBottomY(), stbColm.GetOffsetBottomZ());
            editInfo.offset[1] = RvGeomFuncs.GetCheckXYZ(stbColm.GetOffsetTopX(), stbColm.GetOffsetTopY(), stbColm.GetOffsetTopZ());

            for (int n = 0; n < 2; n++)
            {
                // Each end point is the node position plus that end's offset, component by
                // component: a node at Z 3000 with a Z offset of 50 gives Z 3050. These values are
                // in mm and are converted to feet only in EditColumnTopLevelOffset.
                XYZ nodePoint = GetStbNodePoint(editInfo.nIdNode[n]);
                editInfo.sePnt[n] = RvGeomFuncs.GetXYZ(nodePoint.X + editInfo.offset[n].X,
                                                        nodePoint.Y + editInfo.offset[n].Y,
                                                        nodePoint.Z + editInfo.offset[n].Z);
            }

            for (int nSe = 0; nSe < 2; nSe++)
            {
                string sCutv = (nSe == 0) ? SteelCommonConst.ExtPropertyKey.COLM_BOTTOM_CUTV : SteelCommonConst.ExtPropertyKey.COLM_TOP_CUTV;
                // The cut vector is kept as read because it is later compared as a direction,
                // while the edge point is converted from mm to feet to match Revit geometry.
                editInfo.cutv[nSe] = GetExtPropPoint(stbColm, sCutv);

                string sEdge = (nSe == 0) ? SteelCommonConst.ExtPropertyKey.COLM_BOTTOM_EDGE : SteelCommonConst.ExtPropertyKey.COLM_TOP_EDGE;
                XYZ edge = GetExtPropPoint(stbColm, sEdge);     // mm
                editInfo.edge[nSe] = RvGeomFuncs.MmToFeet(edge); // feet
            }

            for (int nSe = 0; nSe < 2; nSe++)
            {
                string key = (nSe == 0) ? SteelCommonConst.ExtPropertyKey.COLM_BOTTOM_BBOX : SteelCommonConst.ExtPropertyKey.COLM_TOP_BBOX;
                // An end whose range property is absent keeps its default range kind.
                CCalStbExtPropertyCLI prop = stbColm.GetExtProperty(key, m_sStbExtIdentifier);
                if (prop != null)
                    editInfo.nBBox[nSe] = prop.GetIntValue();
            }

            // When the section has a base plate at an end, the section ID is stored as nIdBpl for
            // the bottom or nIdBplTop for the top; EditColumnTopLevelOffset uses nIdBpl to find
            // the plate's bolt kind.
            if (editInfo.stbSecColmS != null)
            {
                for (int nSe = 0; nSe < 2; nSe++)
                {
                    bool isTopSe = false;
                    if (nSe == 1)
                        isTopSe = true;
                    CCalStbSecBaseConventional_SCLI secBase = editInfo.stbSecColmS.GetSecBaseConventional(isTopSe);
                    if (secBase != null)
                    {
                        if (secBase.GetSecBasePlate() != null)
                        {
                            if (nSe == 0)
                                editInfo.nIdBpl = secId;
                            else
                                editInfo.nIdBplTop = secId;
                        }
                    }
                }
            }

            {
                // 傾斜パラメータ
                editInfo.stbExtPropColmTopAdj = stbColm.GetExtProperty(SteelCommonConst.ExtPropertyKey.COLM_TOP_ADJ, m_sStbExtIdentifier);
                editInfo.stbExtPropColmTopSlopeH = stbColm.GetExtProperty(SteelCommonConst.ExtPropertyKey.COLM_TOP_SLOPE_H, m_sStbExtIdentifier);
                editInfo.stbExtPropColmTopSlopeW = stbColm.GetExtProperty(SteelCommonConst.ExtPropertyKey.COLM_TOP_SLOPE_W, m_sStbExtIdentifier);
            }

            // GPL厚
            editInfo.stbExtPropGPLThick = stbColm.GetExtProperty(SteelCommonConst.ExtPropertyKey.GPL_THICK, m_sStbExtIdentifier);

            // 解析用フラグ
            editInfo.AnalyticalFlag[0] = 0;
            // Analytical flags start at 0 and are set to 1 by the attach and level offset edits
            // for each end they change; the stored points stay at the origin until an analytical
            // point is found.
            editInfo.AnalyticalFlag[1] = 0;
            editInfo.AnalyticaPoint[0] = XYZ.Zero;
            editInfo.AnalyticaPoint[1] = XYZ.Zero;
            editInfo.IsAnalyticalPoint = false;
            // The analytical end points are captured before any edit, and IsAnalyticalPoint
            // records that they were found.
            if (RvGeomFuncs.GetAnalyticalPoint(DbDoc, steelColm.FamilyInstance, 
                out XYZ pointBttmIP, out XYZ pointTopIP) == true)
            {
                editInfo.AnalyticaPoint[0] = pointBttmIP;
                editInfo.AnalyticaPoint[1] = pointTopIP;
                editInfo.IsAnalyticalPoint = true;
            }

            return editInfo;
        }

        // 柱編集のメイン処理
        private bool EditColumnsMain(RvTreadProgressBar prgBar, IList<SteelColm> steelColumns, IList<EditInfo> editInfos, ISet<ElementId> skipElementIds, EditColumnDelegate handler, string funcName)
        {
            var result = true;
            // isRetry allows one rerun of the whole pass; a second round of failures is reported
            // instead of retried.
            bool isRetry = false;

            int nColumns = steelColumns.Count;

            // ログ
            var logname = SteelLogOut.HeaderEditColumn;
            LogTraceDateAndMemory(false, logname, "【{0}開始】({1}本)", funcName, nColumns);

            string message = $"{Resources.IMP_PROG_EDIT_COLM}[{funcName}中]";
            prgBar.SetSubRange(message, 0, nColumns, 0);
            while (true)
            {
                // Each pass is one named transaction; the handlers open sub-transactions inside
                // it, which Revit allows only while a transaction is open.
                using (var trans = new Transaction(this.DbDoc, funcName))
                {
                    // The failure handler is attached to this transaction and collects the IDs of
                    // elements Revit reports as failing when it is committed.
                    var ferr = RvCommonFuncs.CreateFailureHandler(trans, SteelLogOut.Instance, logname);

                    trans.Start();

                    for (var n = 0; n < nColumns; n++)
                    {
                        prgBar.SubStep();
                        // Cancel rolls back the whole pass, including columns already handled in
                        // it, and returns true.
                        if (prgBar.Canceled)
                        {
                            trans.RollBack();
                            return true;
                        }
                        var steelColm = steelColumns[n];
                        var editInfo = editInfos[n];

                        if (editInfo == null)
                            continue;
                        if (skipElementIds.Contains(steelColm.FamilyInstance.Id))   // 前パスでエラーを起こした要素はスキップする
                            continue;
                        // A false return from the handler is logged for that column but neither
                        // stops the pass nor changes its result.
                        if (!handler(steelColm, editInfo))
                        {
                            LogTrace(true, logname, "柱[{0}]の{1}に失敗しました。", steelColm.FamilyInstance.Id, funcName);
                        }
                    }

                    trans.Commit();

                    // The first time failures are reported, their IDs join skipElementIds and the
                    // loop opens a new transaction over all columns again; the first transaction
                    // is already committed, so the remaining columns are handled a second time.
                    if (0 < ferr.ErrorElementIds.Count)
                    {
                        if (!isRetry)
                        {
                            foreach (var eid in ferr.ErrorElementIds)
                                skipElementIds.Add(eid);
                            LogTrace(false, logname, "リトライ開始 スキップ要素数:" + skipElementIds.Count.ToString());
                            isRetry = true;
                            continue;
                        }
                        // Failures after the retry make the pass return false, and the committed
                        // changes remain in the document.
                        result = false;
                        LogTrace(true, logname, "リトライ後もエラー発生 エラー要素数:" + ferr.ErrorElementIds.Count.ToString());
                    }
                }
                break;
            }
            return result;
        }

        // 柱編集 Phase 1
        bool EditColumnEdgePhase1(SteelColm steelColm, EditInfo editInfo)
        {
            // パネルゾーン設定
            editInfo.steelColmUp = null;
            // Panel zone detection runs before the Column flag test, so nPzFlg and steelColmUp are
            // filled even when column editing is turned off.
            editInfo.nPzFlg = IsColumnPanelzone(steelColm, ref editInfo.steelColmUp);

            if (!EditCreateFlagMgr.Get(CreateFlagKind.Column))
                return true;

            bool isSlantedColumn = steelColm.FamilyInstance.IsSlantedColumn;
            isSlantedColumn = true;
            steelColm.GetParamSlantedColumnType();
            // setWay becomes 1 when any edited end is not attached, which sends the column to the
            // level offset step below.
            int setWay = 0; // 0：垂直にする   1:傾斜を設定する

            if (isSlantedColumn)
            {
                // 上下端部のアタッチを解除
                for (int nSe = 0; nSe < 2; nSe++)
                {
                    // Only ends marked for editing are examined; an attached end has its
                    // attachment offset reset to 0 and its justification set to Tangent, and a
                    // failure there aborts this column.
                    if (IsBuzaiEdit(steelColm.FamilyInstance.Id, nSe))
                    {
                        if (steelColm.GetParamAttached(nSe) != 1)
                        {
                            setWay = 1;
                        }
                        else
                        {
                            if (!ResetColumnTopBottomAttach(steelColm, nSe))
                                return false;
                        }
                    }
                }
            }

            if (!isSlantedColumn || setWay == 1)
            {
                // 端部レベルからのオフセット
                if (!EditColumnTopLevelOffset(steelColm, editInfo))
                    return false;
            }

            return true;
        }

        // 柱編集 Phase 2
        bool EditColumnEdgePhase2(SteelColm steelColm, EditInfo editInfo)
        {
            // Phase 2 follows phase 1 end by end: attached ends are attached again with a computed
            // offset and justification after phase 1 reset them in an earlier committed pass,
            // while an edited end that is not attached sends the column to the slope edit.
            if (!EditCreateFlagMgr.Get(CreateFlagKind.Column))
                return true;

            bool isSlantedColumn = steelColm.FamilyInstance.IsSlantedColumn;
            isSlantedColumn = true;
            steelColm.GetParamSlantedColumnType();
            int setWay = 0; // 0：垂直にする   1:傾斜を設定する

            if (isSlantedColumn)
            {
                // 上下端部のアタッチを設定
                for (int nSe = 0; nSe < 2; nSe++)
                {
                    if (IsBuzaiEdit(steelColm.FamilyInstance.Id, nSe))
                    {
                        if (steelColm.GetParamAttached(nSe) != 1)
                        {
                            setWay = 1;
                        }
                        else
                        {
                            if (!EditColumnTopBottomAttach(steelColm, editInfo, nSe))
                                return false;
                        }
                    }
                }
            }

            if (!isSlantedColumn || setWay == 1)
            {
                // 端部スロープ
                if (!EditColumnEdgeSlope(steelColm, editInfo))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the GPL thickness property, when present, to the INTERVAL parameter inside a
        /// sub-transaction; a missing property counts as success, while a refused write or an
        /// exception rolls back and returns false.
        /// </summary>
        bool EditColumnGPLThick(SteelColm steelColm, EditInfo editInfo)
        {
            if (!EditCreateFlagMgr.Get(CreateFlagKind.Column))
                return true;

            // GPL厚
            if (editInfo.stbExtPropGPLThick != null)
            {
                SubTransaction subTrans = null;
                using (subTrans = new SubTransaction(DbDoc))
                {
                    subTrans?.Start();
                    try
                    {
                        if (!steelColm.SetParameter(SteelDefine.ParamKey.INTERVAL, editInfo.stbExtPropGPLThick.GetDoubleValue()))
                        {
                            subTrans?.RollBack();
                            return false;
                        }

                        subTrans?.Commit();
                    }
                    catch (Exception ex)
                    {
                        LogTraceDebug(SteelLogOut.HeaderEditColumn, ex.Message);
                        subTrans?.RollBack();
                        return false;
                    }
                }
            }

            return true;
        }

        // 上下端部アタッチ解除
        bool ResetColumnTopBottomAttach(SteelColm steelColm, int nSe)
        {
            SubTransaction subTrans = null;
            using (subTrans = new SubTransaction(DbDoc))
            {
                subTrans?.Start();
                try
                {
                    // A refused parameter write is only logged and the sub-transaction is still
                    // committed; only an exception rolls back and returns false.
                    if (!steelColm.SetParamColumnAttachmentOffset(nSe, 0.0))
                    {
                        LogTraceDebug(SteelLogOut.HeaderEditColumn, "ファミリインスタンス[{0} ID:{1}]の「アタッチからのオフセット」パラメータの設定に失敗", steelColm.FamilyInstance.Symbol.Name, steelColm.FamilyInstance.Id);
                    }

                    if (!steelColm.SetParamColumnAttachJustification(nSe, (int)ColumnAttachmentJustification.Tangent))
                    {
                        LogTraceDebug(SteelLogOut.HeaderEditColumn, "ファミリインスタンス[{0} ID:{1}]の「アタッチ位置合わせ」パラメータの設定に失敗", steelColm.FamilyInstance.Symbol.Name, steelColm.FamilyInstance.Id);
                    }

                    subTrans?.Commit();
                }
                catch (Exception e)
                {
                    LogTraceDebug(SteelLogOut.HeaderEditColumn, e.Message);
                    subTrans?.RollBack();
                    return false;
                }
            }

            return true;
        }

        // 上下端部アタッチ＋オフセット
        bool EditColumnTopBottomAttach(SteelColm steelColm, EditInfo editInfo, int nSe)
        {
            // アタッチ構造フレーム
            XYZ[] panelLine = new XYZ[2];
            // The solid justification line at the section centre gives the column body's end
            // points, one for each end index.
            steelColm.GetSolidJustificationLine(out panelLine[0], out panelLine[1], ZJustification.Center, YJustification.Center, XYZ.BasisZ, false);

            // alwNormal points from this end toward the other end of the solid.
            var alwNormal = RvGeomFuncs.GetNormalVector(panelLine[nSe], panelLine[1 - nSe]);

            // オフセット値
            double dOfst = Math.Abs(panelLine[nSe].DistanceTo(editInfo.edge[nSe]));

            // The offset size is the distance from the solid end to the edge point, and its sign
            // compares the direction toward the edge point with the reference axis. With end 0
            // below end 1 on a vertical column, an edge point above the solid end gives a dot
            // product of 1 and keeps the offset positive, while one below gives -1 and negates it.
            XYZ alwVector = RvGeomFuncs.GetNormalVector(panelLine[nSe], editInfo.edge[nSe]);
            XYZ alwNormaleVector = RvGeomFuncs.GetNormalVector(panelLine[0], panelLine[1]);
            // For a slanted column the reference axis is the direction from this end to the other,
            // not from end 0 to end 1.
            if (steelColm.FamilyInstance.IsSlantedColumn)
                alwNormaleVector = alwNormal;

            if (RvGeomFuncs.CompareDouble(alwNormaleVector.DotProduct(alwVector), RvGeomFuncs.AlwVec45) < 0)
                dOfst *= -1;

            ColumnAttachmentJustification justVal;
            // Center justification is chosen when the cut vector matches the end-to-end direction
            // within AlwVec, and Tangent otherwise.
            if (alwNormal.IsAlmostEqualTo(editInfo.cutv[nSe], RvGeomFuncs.AlwVec))
                justVal = ColumnAttachmentJustification.Center;
            else
                justVal = ColumnAttachmentJustification.Tangent;

            SubTransaction subTrans = null;
            using (subTrans = new SubTransaction(DbDoc))
            {
                subTrans?.Start();
                try
                {

                    if (!steelColm.SetParamColumnAttachJustification(nSe, (int)justVal))
                    {
                        LogTraceDebug(SteelLogOut.HeaderEditColumn, "ファミリインスタンス[{0} ID:{1}]の「アタッチ位置合わせ」パラメータの設定に失敗", steelColm.FamilyInstance.Symbol.Name, steelColm.FamilyInstance.Id);
                    }

                    if (!steelColm.SetParamColumnAttachmentOffset(nSe, dOfst))
                    {
                        LogTrace(true, SteelLogOut.HeaderEditColumn, "ファミリインスタンス[{0} ID:{1}]の「アタッチからのオフセット」パラメータの設定に失敗", steelColm.FamilyInstance.Symbol.Name, steelColm.FamilyInstance.Id);
                    }

                    subTrans?.Commit();

                    // The flag is set only after the commit succeeds, so an end rolled back by an
                    // exception keeps its analytical flag at 0.
                    editInfo.AnalyticalFlag[nSe] = 1;   //解析用座標取得フラグを立てる
                }
                catch (Exception e)
                {
                    LogTraceDebug(SteelLogOut.HeaderEditColumn, e.Message);
                    subTrans?.RollBack();
                    return false;
                }
            }

            return true;
        }

        // 上下端部オフセット
        bool EditColumnTopLevelOffset(SteelColm steelColm, EditInfo editInfo)
        {
            // 上下端部レベルからのオフセット
            XYZ[] panelLine = new XYZ[2];       //柱モデルの上下端Solid端面の座標
            // Each Z difference compares a node end point, converted from mm, with the Z of the
            // solid end at the same index.
            steelColm.GetSolidJustificationLine(out panelLine[0], out panelLine[1], ZJustification.Center, YJustification.Center, XYZ.BasisZ, false);

            // オフセット値（節点の設計座標とSolid端面座標の差）
            double dOfstZTop = RvGeomFuncs.MmToFeet(editInfo.sePnt[0].Z) - panelLine[0].Z;
            // For example, an end point at Z 3050 mm is about 10.0066 ft; with the solid end at
            // 10.0 ft the difference is about 0.0066 ft, which is later added to the existing
            // level offset.
            double dOfstZBottom = RvGeomFuncs.MmToFeet(editInfo.sePnt[1].Z) - panelLine[1].Z;

            // 範囲種別が1,2の端部はオフセットを設定しない
            bool topValid = false;
            // topValid follows index 0 and bottomValid follows index 1; an end whose range kind is
            // 1 or 2 keeps its flag false, and so does an end whose difference is zero.
            if (editInfo.nBBox[0] != 1 && editInfo.nBBox[0] != 2)
                topValid = !RvGeomFuncs.IsZero(dOfstZTop);
            bool bottomValid = false;
            if (editInfo.nBBox[1] != 1 && editInfo.nBBox[1] != 2)
                bottomValid = !RvGeomFuncs.IsZero(dOfstZBottom);

            // ベースPLのボルト種別が2の場合はオフセットを設定しない
            if (topValid && editInfo.nIdBpl != int.MinValue)
            {
                // Only the index 0 end is checked against base plate data, looked up by section
                // and end in DicSecBase; a bolt kind of 2 cancels its offset.
                var key = GetSecEdgeKey(editInfo.nIdBpl, 0);
                if (DicSecBase.TryGetValue(key, out var bpl))
                {
                    if (bpl.BoltKind == 2)
                    {
                        topValid = false;
                    }
                }
            }

            // 許容値を超えるオフセット値は無効とする
            double offsetLimit = SteelSystemCommon.Instance.GetParamEditAlw(0);
            // The size of each offset, positive or negative, is checked against the allowed limit,
            // which is converted from mm.
            if (RvGeomFuncs.CompareDouble(Math.Abs(dOfstZTop), RvGeomFuncs.MmToFeet(offsetLimit)) > 0)
                topValid = false;
            if (RvGeomFuncs.CompareDouble(Math.Abs(dOfstZBottom), RvGeomFuncs.MmToFeet(offsetLimit)) > 0)
                bottomValid = false;

            // 編集対象外の端部はオフセット設定を無効とする
            if (!IsBuzaiEdit(steelColm.FamilyInstance.Id, (int)SteelDefine.EdgeKind.Bottom))
            {
                // The following checks clear topValid through EdgeKind.Bottom and bottomValid
                // through EdgeKind.Top: an end that is not marked for editing, or that is
                // attached, gets no level offset.
                topValid = false;
            }

            if (!IsBuzaiEdit(steelColm.FamilyInstance.Id, (int)SteelDefine.EdgeKind.Top))
            {
                bottomValid = false;
            }

            if (steelColm.GetParamAttached((int)SteelDefine.EdgeKind.Bottom) == 1)
            {
                topValid = false;
            }

            if (steelColm.GetParamAttached((int)SteelDefine.EdgeKind.Top) == 1)
            {
                bottomValid = false;
            }

            if (!(topValid || bottomValid))
            {
                // When neither end qualifies, nothing is written and no sub-transaction is opened;
                // this counts as success.
                return true;
            }

            SubTransaction subTrans = null;
            using (subTrans = new SubTransaction(DbDoc))
            {
                subTrans?.Start();
                try
                {
                    if (topValid)
                    {
                        // The difference is added to the current offset rather than replacing it;
                        // a refused write is logged and does not stop the other end from being
                        // written.
                        double ofs_0 = steelColm.GetParamScheduleBaseLevelOffset();
                        ofs_0 += dOfstZTop;
                        if (!steelColm.SetParamScheduleBaseLevelOffset(ofs_0))
                        {
                            LogTrace(true, SteelLogOut.HeaderEditColumn, "ファミリインスタンス[{0} ID:{1}]の「基準レベルからのオフセット」パラメータの設定に失敗", steelColm.FamilyInstance.Symbol.Name, steelColm.FamilyInstance.Id);
                        }
                    }
                    if (bottomValid)
                    {
                        double ofs_1 = steelColm.GetParamScheduleTopLevelOffset();
                        ofs_1 += dOfstZBottom;
                        if (!steelColm.SetParamScheduleTopLevelOffset(ofs_1))
                        {
                            LogTrace(true, SteelLogOut.HeaderEditColumn, "ファミリインスタンス[{0} ID:{1}]の「上部レベルからのオフセット」パラメータの設定に失敗", steelColm.FamilyInstance.Symbol.Name, steelColm.FamilyInstance.Id);
                        }
                    }

                    // Analytical flags are raised only after a successful commit, and only for
                    // ends whose offset write was attempted.
                    subTrans?.Commit();

                    if (topValid)
                        editInfo.AnalyticalFlag[(int)SteelDefine.EdgeKind.Bottom] = 1;      //解析用座標取得フラグを立てる
                    if (bottomValid)
                        editInfo.AnalyticalFlag[(int)SteelDefine.EdgeKind.Top] = 1;         //解析用座標取得フラグを立てる

                }
                catch (Exception ex)
                {
                    LogTraceDebug(SteelLogOut.HeaderEditColumn, ex.Message);
                    subTrans?.RollBack();
                    return false;
                }
            }

            return true;
        }
    }
}
