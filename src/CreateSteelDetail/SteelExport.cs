/*
 * Exports the Revit model's steel columns, girders and braces into an interchange file through the
 * CCalStbManagerCLI writer held in m_stb. ExecuteMain asks the user for a target file, loads the
 * grid and level rounding tolerances from system parameters and hands over to Process_DoWork,
 * which opens the log, runs Main and closes the log. Main runs fixed stages behind a progress bar:
 * common header, member gathering, levels, grids, items, axes, stories and save. It stops at the
 * first stage that fails or at a cancel, so the file is written only when every stage succeeds.
 * GetExportTargetInsts fills the member lists and their end-to-column, end-to-beam and
 * post-to-beam links, which ProcessLevel and the later stages read, so it must run first.
 * ImportProcessMode narrows which girders and columns are kept for panel-zone and base
 * single-creation runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RvCommon;
using TransactionMode = Autodesk.Revit.Attributes.TransactionMode;
using RvGeom;

namespace CreateSteelDetail
{
    /// <summary>
    /// 骨組情報出力
    /// </summary>
    [Autodesk.Revit.Attributes.TransactionAttribute(TransactionMode.Manual)]
    internal partial class SteelExport : SteelCommandBase, IDisposable
    {
        /// <summary>鉄骨情報出力オプション：自動ブレース配置</summary>
        public bool OptionAutoBracePos { get; set; }

        /// <summary>鉄骨情報出力オプション：階優先</summary>
        public bool OptionLevelPriority { get; set; }

        /// <summary>鉄骨情報出力オプション：大梁レベル間基準</summary>
        public SteelDetailOption.enGirderUseLevelAlw OptionGirderUseLevelAlw { get; set; }

        /// <summary>鉄骨情報出力オプション：自動中間梁作成</summary>
        public bool OptionAutoMidBeam { get; set; }

        /// <summary>鉄骨情報出力オプション：ダミー通芯作成</summary>
        public bool OptionCreateDumGrid { get; set; }

        /// <summary>鉄骨情報出力オプション：ブレース補助通芯作成</summary>
        public bool OptionCreateBraceGrid { get; set; }

        /// <summary>鉄骨情報出力オプション：ダミーレベル作成</summary>
        public SteelDetailOption.enDumLevel OptionCreateDumLevel { get; set; }

        /// <summary>鉄骨情報出力オプション：梁中judge上端下端</summary>
        public SteelDetailOption.enBeamMiddle OptionJudgeBeamMiddle { get; set; }

        /// <summary>鉄骨情報出力オプション：梁中judgeが上端下端の部材</summary>
        public SteelDetailOption.enExclusion OptionExclusionBuzai { get; set; }

        /// <summary>鉄骨取り込み時の処理モード</summary>
        public SteelImport.enProcessMode ImportProcessMode { get; set; }

        /// <summary>
        /// Tolerance object used only in panel-zone mode, where IsConnected compares column top
        /// ends with girder ends and column tops with candidate column bottoms. The caller has to
        /// assign it before such a run.
        /// </summary>
        public SteelDetail.PzAlw m_pzAlw;

        /// <summary>
        /// Collects the common header and all exported data, and is written to m_sExportXml by Save
        /// only at the end of Main.
        /// </summary>
        private CCalStbManagerCLI m_stb = new CCalStbManagerCLI();
        private Dictionary<ElementId, int> m_LinkTarget = new Dictionary<ElementId, int>();
        private Dictionary<int, NodeInfo> m_NodeInfos = new Dictionary<int, NodeInfo>();

        /// <summary>
        /// レベルに紐づいた通り芯交点ノードを保持するDictionary
        /// </summary>
        private Dictionary<long, HashSet<int>> m_levelNodeIds;

        /// <summary>
        /// 通り芯交点ノードを作成するクラス
        /// </summary>
        private RvGridManager m_GridMgr;

        /// <summary>
        /// ボルト配置の解析線と通り芯との交点ノードのマネージャクラス
        /// </summary>
        private CrossNodeMgr m_CrossNodeMgr;

        /// <summary>
        /// 解析線交点ノードのマネージャクラス
        /// </summary>
        private XYCrossNodeMgr m_XYCrossNodeMgr;

        /// <summary>通り芯ごとのノードハッシュ</summary>
        private Dictionary<RvGrid, HashSet<int>> m_gridNodeIds;

        /// <summary>梁情報の辞書</summary>
        private Dictionary<ElementId, GirderInfo> m_girderDic = new Dictionary<ElementId, GirderInfo>();

        /// <summary>柱情報の辞書</summary>
        private Dictionary<ElementId, ColumnInfo> m_columnDic = new Dictionary<ElementId, ColumnInfo>();

        /// <summary>
        /// Destination file path, set on each Process_DoWork call and used only by the final Save.
        /// </summary>
        private string m_sExportXml = "";
        /// <summary>
        /// Built in GetExportTargetInsts from every gathered column, girder and brace, so its link
        /// data covers connections between all three kinds.
        /// </summary>
        private SteelAnalysisManager m_SteelAnalysisMgr;
        /// <summary>
        /// Final column list: main columns followed by posts, rebuilt near the end of
        /// GetExportTargetInsts. Before that point in single-create mode it temporarily holds
        /// unselected main columns as panel-zone candidates.
        /// </summary>
        private List<ColumnInfo> m_selColumnInfos;
        /// <summary>
        /// Girders that survive the mode filtering. Sorted with CompareByInfo after all links are
        /// set, which is safe because links are stored as ElementIds, not list positions.
        /// </summary>
        private List<GirderInfo> m_girderInfos;
        private List<BraceInfo> m_braceInfos;
        /// <summary>
        /// Columns whose m_bPost is false; in panel-zone mode this also gains the stacked candidate
        /// columns.
        /// </summary>
        private List<ColumnInfo> m_honColumnInfo;
        /// <summary>
        /// Columns whose m_bPost is true; their ends are linked to girders instead of columns.
        /// </summary>
        private List<ColumnInfo> m_postInfo;
        private List<Line> m_analyticalModelColumnLines = new List<Line>();
        private List<Line> m_setbackColumnZAxisLines = new List<Line>();
        private List<Autodesk.Revit.DB.Level> m_DummyLevels = new List<Autodesk.Revit.DB.Level>();
        private List<ElementId> m_SelectElemList = new List<ElementId>();
        /// <summary>
        /// Description text taken from the CSD parameter, or from the STB parameter when the CSD
        /// one is null or empty.
        /// </summary>
        private string m_sStbExtDescription;
        /// <summary>
        /// Grid rounding tolerance, copied from SteelDetailOption.GridAlw at the start of every
        /// run.
        /// </summary>
        private double m_dTouriMarumeAlw;
        /// <summary>
        /// Level rounding tolerance in millimetres: AddDummyLevel compares it with millimetre
        /// height differences and ProcessLevel passes it to SetItemLevel.
        /// </summary>
        private double m_dKaiMarumeAlw;
        /// <summary>
        /// Tolerance for a post end lying on a girder line. Process_DoWork overwrites it, and when
        /// the parameter does not parse, double.TryParse leaves it at 0 rather than this initial
        /// value.
        /// </summary>
        private double m_dPostOnBeamAlw = RvGeomFuncs.AlwAnalysis;
        /// <summary>
        /// Ids of every exported column, girder and brace, in that order, so the caller can select
        /// them after the command. Stays null until GetExportTargetInsts reaches its end.
        /// </summary>
        private List<ElementId> m_TargetElemList;
        /// <summary>
        /// Cleared at the start of each Process_DoWork so text from an earlier run does not carry
        /// over.
        /// </summary>
        private StringBuilder m_ErrorMessage = new StringBuilder();

        /// <summary>選択部材リスト</summary>
        public List<ElementId> SelectElemList
        {
            get { return m_SelectElemList; }
            // In single-create mode, columns whose Id is not in this list are treated as
            // unselected, and that changes how they are sorted in GetExportTargetInsts.
            set { m_SelectElemList = value; }
        }

        /// <summary>出力対象部材</summary>
        public List<ElementId> TargetElemList
        {
            // Null until GetExportTargetInsts has finished, including after an export that found
            // no members.
            get { return m_TargetElemList; }
        }
        
        /// <summary>
        /// 交線を優先するオプション
        /// </summary>
        private bool NodeOnSolidLine
        {
            // Fixed to true, so any code reading this option always takes the
            // intersection-priority path.
            get
            {
                // 常時オンにします
                return true;
            }
        }

        /// <summary>所属する解析モデル線に関する情報の保存クラス</summary>
        private SecColmMgr m_clSecColmMgr = new SecColmMgr();

        private SecGirderMgr m_clSecGirderMgr = new SecGirderMgr();
        private SecBraceMgr m_clSecBraceMgr = new SecBraceMgr();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SteelExport()
        {
            // Defaults: automatic brace placement on, level priority off, beam-middle judging and
            // exclusion both All. The other options keep their default bool or enum values until
            // the caller sets them.
            OptionAutoBracePos = true;
            OptionLevelPriority = false;
            OptionJudgeBeamMiddle = SteelDetailOption.enBeamMiddle.All;
            OptionExclusionBuzai = SteelDetailOption.enExclusion.All;
        }

        /// <summary>
        /// 外部コマンド実行開始処理
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public override Autodesk.Revit.UI.Result ExecuteMain(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Default path proposed in the dialog, built from the project path with the export
            // name and extension.
            string sWritePath = GetProjectPath(SteelCommonConst.System.EXPORT, SteelCommonConst.System.EXT);

            RvSaveFileDialog saveDialog = new RvSaveFileDialog(
                "エクスポート先のフォルダとファイル名を入力して下さい。",
                "すけるTON連携ファイル(*.csd)|*.csd",
                sWritePath, true);

            // ShowDialog returns an int that is compared with DialogResult.OK, so closing or
            // cancelling the dialog aborts with an error message and Result.Cancelled.
            if (saveDialog.ShowDialog() != (int)System.Windows.Forms.DialogResult.OK)
            {
                RvMessageBox.Error("処理を中止します。");
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            double nVal;
            // The shared tolerance is replaced only when the parameter parses as a double;
            // otherwise the value already in SteelDetailOption stays.
            if (double.TryParse(SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.TOURI_MARUME_ALW), out nVal))
            {
                SteelDetailOption.Instance.GridAlw = nVal;
            }

            if (double.TryParse(SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.KAI_MARUME_ALW), out nVal))
            {
                SteelDetailOption.Instance.LevelAlw = nVal;
            }

            // ExecuteMode.None marks the interactive run. It adds the extra log headers and uses
            // progress marks 1–10 instead of 10–100. Any result other than zero is reported as an
            // aborted export.
            if (Process_DoWork(saveDialog.FileName, SteelSystemCommon.ExecuteMode.None) != 0)
            {
                RvMessageBox.Info("エクスポート処理を中止しました。");
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// スケルトンエクスポート開始処理
        /// </summary>
        /// <param name="sExportXml"></param>
        /// <returns></returns>
        public ErrorCode Process_DoWork(string sExportXml, SteelSystemCommon.ExecuteMode nExeMode = SteelSystemCommon.ExecuteMode.Detail)
        {
            // Tolerances are copied on every call, so callers that set SteelDetailOption directly
            // and call Process_DoWork themselves also get their values used.
            m_dTouriMarumeAlw = SteelDetailOption.Instance.GridAlw;
            m_dKaiMarumeAlw = SteelDetailOption.Instance.LevelAlw;
            double.TryParse(SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.POST_ONBEAM_ALW), out m_dPostOnBeamAlw);

            m_sExportXml = sExportXml;
            m_sStbExtDescription = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.CSD_EXT_DESCRIPTION);
            if (string.IsNullOrEmpty(m_sStbExtDescription))
            {
                m_sStbExtDescription = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.STB_EXT_DESCRIPTION);
            }
            // The log must open before anything else runs; on failure no stage is executed and no
            // log close is attempted.
            m_ErrorMessage.Clear();
            // ｽｹﾙﾄﾝ変換ﾛｸﾞﾌｧｲﾙ出力 開始
            if (!LogOpen(SteelSystemCommon.CommandCode.Export, nExeMode))
            {
                return ErrorCode.LogOpen;
            }
            // Routes logging done by shared-parameter helpers into this command's log while the
            // export runs.
            RvSharedParameter.Instance.LogOut = SteelLogOut.Instance;

            if (nExeMode == SteelSystemCommon.ExecuteMode.None)
            {
                System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                System.Reflection.AssemblyName myAssemblyName = myAssembly.GetName();

                // 処理開始ﾛｸﾞ出力
                LogTraceDateAndMemory(false, "■■■Revit ⇒ すけるTONエクスポート■■■");

                // 実行ﾌｧｲﾙ情報ﾛｸﾞ出力
                LogTrace(false, SteelLogOut.HeaderStbExp, "Path:" + myAssembly.Location + " Ver:" + myAssemblyName.Version?.ToString());

                // ｽｹﾙﾄﾝ定義ﾌｧｲﾙ情報ﾛｸﾞ出力
                LogTrace(false, SteelLogOut.HeaderStbExp, "鋼材定義ファイル【{0}】", SteelDefineXmlPath);

                // 解析ｳｲﾝﾄﾞｳ情報ﾛｸﾞ出力
                LogTrace(false, SteelLogOut.HeaderStbExp, "すけるTON:" + SfxHomePath + " Ver:" + SfxVer + "(" + SfxRevision + ")");
            }

            // Whatever Main returns, the closing log lines and LogClose still run, so an opened
            // log is always closed before the result is passed back.
            ErrorCode nRet = Main(nExeMode);

            if (nExeMode == SteelSystemCommon.ExecuteMode.None)
            {
                // 処理終了 ﾛｸﾞ出力
                LogTraceDateAndMemory(false, "□□□Revit ⇒ すけるTONエクスポート完了□□□");
            }

            // ｽｹﾙﾄﾝ変換ﾛｸﾞﾌｧｲﾙ出力 終了
            LogClose(false, true);

            return nRet;
        }

        /// <summary>
        /// スケルトンエクスポート開始処理
        /// </summary>
        /// <returns></returns>
        private ErrorCode Main(SteelSystemCommon.ExecuteMode nExeMode)
        {
            int nMark;
            // The using block disposes the progress bar on every early return from a failed or
            // cancelled stage.
            using (RvTreadProgressBar prg = new RvTreadProgressBar())
            {
                // The title depends on the mode and the bar range is 0 to 100, with a cancel
                // option enabled through the last argument.
                prg.SetInfo((nExeMode == SteelSystemCommon.ExecuteMode.None) ? "Revit ⇒ すけるTONエクスポート" : "エクスポート処理", "共通情報出力中･･･", 0, 100, 0, true);
                RvWindowHandle windowHandle = RvCommonFuncs.GetRevitWindowHandle();
                prg.Show(windowHandle);

                //共通情報対応
                if (!OutputCommon())
                {
                    return ErrorCode.OutputCommon;
                }

                // Cancel is polled only between stages, so a cancel request takes effect after the
                // running stage completes.
                if (prg.Canceled)
                {
                    return ErrorCode.Cancel;
                }

                // Progress marks: the interactive mode steps through 1, 2, 7, 8, 9 and 10, while
                // other modes use 10, 10, 70, 80, 90 and 100. For example, with ExecuteMode.Detail
                // the bar shows 70 while axes are written.
                nMark = (nExeMode == SteelSystemCommon.ExecuteMode.None) ? 1 : 10;
                prg.SetPos("部材取得中･･･", nMark);
                if (!GetExportTargetInsts(prg))
                {
                    return ErrorCode.ExportTarget;
                }

                // Needs the member lists from GetExportTargetInsts, and creates dummy levels
                // before the grid and item stages run.
                ProcessLevel();

                nMark = (nExeMode == SteelSystemCommon.ExecuteMode.None) ? 2 : 10;
                prg.SetPos(Properties.Resources.EXP_PROG_GRID, nMark);
                if (!ProcessGrid())
                {
                    return ErrorCode.ProcessGrid;
                }

                if (prg.Canceled)
                {
                    return ErrorCode.Cancel;
                }

                // ProcessItem reports failure as any non-zero value rather than false.
                if (ProcessItem(prg, nExeMode) != 0)
                {
                    return ErrorCode.ProcessItem;
                }

                if (prg.Canceled)
                {
                    return ErrorCode.Cancel;
                }

                nMark = (nExeMode == SteelSystemCommon.ExecuteMode.None) ? 7 : 70;
                prg.SetPos(Properties.Resources.EXP_PROG_AXES, nMark);
                if (!OutputAxes())
                {
                    return ErrorCode.OutputAxes;
                }

                if (prg.Canceled)
                {
                    return ErrorCode.Cancel;
                }

                nMark = (nExeMode == SteelSystemCommon.ExecuteMode.None) ? 8 : 80;
                prg.SetPos(Properties.Resources.EXP_PROG_LEVEL, nMark);
                if (!OutputStories())
                {
                    return ErrorCode.OutputStories;
                }

                if (prg.Canceled)
                {
                    return ErrorCode.Cancel;
                }

                nMark = (nExeMode == SteelSystemCommon.ExecuteMode.None) ? 9 : 90;
                prg.SetPos(Properties.Resources.EXP_PROG_SAVE, nMark);
                // The file is written only here, so a failure or cancel at any earlier stage
                // leaves no output file from this run.
                if (!m_stb.Save(m_sExportXml))
                {
                    return ErrorCode.SaveStb;
                }

                if (prg.Canceled)
                {
                    return ErrorCode.Cancel;
                }

                nMark = (nExeMode == SteelSystemCommon.ExecuteMode.None) ? 10 : 100;
                prg.SetPos(Properties.Resources.EXP_PROG_END, nMark);
            }

            return ErrorCode.Success;
        }

        /// <summary>
        /// 出力対象部材を取得し、部材間の接続情報を設定する
        /// </summary>
        /// <param name="prgBar"></param>
        /// <returns></returns>
        private bool GetExportTargetInsts(RvTreadProgressBar prgBar)
        {
            // A dummy sub-progress runs while members are gathered, because their count is not
            // known yet. It is stopped before the real sub-range is set.
            prgBar.StartDummySubProgress();

            // Each call selects one member kind through its boolean flags, and the exclusion
            // option is passed as its int value.
            var ColumnFamInsts = GetExportTargetFamily(true, false, false, true, (int)OptionExclusionBuzai);
            var GirderFamInsts = GetExportTargetFamily(false, true, false, false, (int)OptionExclusionBuzai);
            List<FamilyInstance> BraceFamInsts;
            // Single-create runs gather no braces, so the brace list is empty but not null.
            if (IsSingleCreateMode()) // 単品取得時はブレース取得なし
            {
                BraceFamInsts = new List<FamilyInstance>();
            }
            else
            {
                BraceFamInsts = GetExportTargetFamily(false, false, true, false, (int)OptionExclusionBuzai);
            }

            //母材種別判定オブジェクトの作成
            m_SteelAnalysisMgr = new SteelAnalysisManager(DbDoc, SteelAnalysisManager.ProsessType.ANALYSIS, null);
            // All three kinds are combined so LinkDataInitial sees the full set of linked members.
            var allLinkFamInsts = new List<FamilyInstance>(ColumnFamInsts);
            allLinkFamInsts.AddRange(GirderFamInsts);
            allLinkFamInsts.AddRange(BraceFamInsts);
            m_SteelAnalysisMgr.LinkDataInitial(allLinkFamInsts);

            List<GirderInfo> girderInfos = new List<GirderInfo>();
            m_selColumnInfos = new List<ColumnInfo>();
            m_braceInfos = new List<BraceInfo>();
            m_honColumnInfo = new List<ColumnInfo>();
            m_postInfo = new List<ColumnInfo>();
            // Per-end flag: true when the girder end was matched on a main column. A later post
            // match resets it to false.
            bool[] bOncolumnFlgfL = new bool[2];

            foreach (FamilyInstance famInst in ColumnFamInsts)
            {
                ColumnInfo info = ColumnInfo.CreateInstance(famInst);
                // CreateInstance can return null, and such columns are skipped silently.
                if (info != null)
                {
                    // In single-create mode an unselected main column becomes a panel-zone
                    // candidate in m_selColumnInfos, and an unselected post is dropped. Selected
                    // columns, and every column in other modes, are split into posts and main
                    // columns.
                    if (IsSingleCreateMode() && SelectElemList.Contains(info.m_Inst.Id) == false)
                    {
                        // 単品取得では本柱のみ
                        if (info.m_bPost == false)
                        {
                            m_selColumnInfos.Add(info);
                        }
                    }
                    else
                    {
                        if (info.m_bPost == true)
                            m_postInfo.Add(info);
                        else
                            m_honColumnInfo.Add(info);
                    }
                }
            }

            foreach (FamilyInstance famInst in GirderFamInsts)
            {
                // Girders for which CreateInstance returns null are skipped; the beam-middle
                // option is applied here.
                GirderInfo info = GirderInfo.CreateInstance(famInst, OptionJudgeBeamMiddle);
                if (info != null)
                {
                    girderInfos.Add(info);
                }
            }

            foreach (FamilyInstance famInst in BraceFamInsts)
            {
                SteelBrace clBrace = new SteelBrace(famInst);
                XYZ[] aryXYZ = new XYZ[2];
                // Braces are always kept; their two analytical end points are read into the array
                // before BraceInfo is built.
                clBrace.GetAnalyticalPoint(out aryXYZ[0], out aryXYZ[1], false);
                var info = new BraceInfo(famInst, aryXYZ);
                m_braceInfos.Add(info);
            }

            if (ImportProcessMode == SteelImport.enProcessMode.SingleCreatePanelZone)
            {
                // パネルゾーン取得では、柱と梁が接続していることを確認する
                foreach (GirderInfo gInfo in girderInfos)
                {
                    foreach (ColumnInfo cInfo in m_honColumnInfo)
                    {
                        for (int i = 0; i < 2; ++i)
                        {
                            // どちらかに接続していることが分かればOK
                            if (m_pzAlw.IsConnected(cInfo.m_SE[1].m_XYZMM, gInfo.m_SE[i].m_XYZMM) == true)
                            {
                                gInfo.m_SE[i].m_JointForPanelZone = cInfo.m_SE[1];
                            }
                        }
                    }
                }
                // 柱梁が接続していないなら、梁は捨てる
                m_girderInfos = new List<GirderInfo>();
                foreach (GirderInfo gInfo in girderInfos)
                {
                    if (gInfo.m_SE[0].m_JointForPanelZone != null || gInfo.m_SE[1].m_JointForPanelZone != null)
                    {
                        m_girderInfos.Add(gInfo);
                    }
                }

                List<ColumnInfo> aryColAdd = new List<ColumnInfo>();
                foreach (ColumnInfo jInfo in m_honColumnInfo)
                {
                    foreach (ColumnInfo pInfo in m_selColumnInfos)
                    {
                        // A candidate column whose bottom meets a main column's top has its bottom
                        // snapped onto that top and is appended to the main columns. The
                        // candidates list is replaced at the end of this method.
                        if (m_pzAlw.IsConnected(jInfo.m_SE[1].m_XYZMM, pInfo.m_SE[0].m_XYZMM) == true)
                        {
                            pInfo.m_SE[0].SetXYZMM(jInfo.m_SE[1].m_XYZMM);
                            aryColAdd.Add(pInfo);
                        }
                    }
                }
                m_honColumnInfo.AddRange(aryColAdd);
            }
            else if (ImportProcessMode == SteelImport.enProcessMode.SingleCreateBase)
            {
                // ベース取得では大梁だけ取り出して、
                // パラメータの始終点のどっちかが本柱もしくは間柱Ｙと等しいかチェックする
                m_girderInfos = new List<GirderInfo>();
                foreach (var gInfo in girderInfos)
                {
                    bool bIsMatched = false;
                    // 本柱のチェック
                    foreach (ColumnInfo hInfo in m_honColumnInfo)
                    {
                        if (RvGeomFuncs.IsLineOnPoint(gInfo.m_AnalyticalLine,
                                                      hInfo.m_SE[0].m_XYZMM,//本柱は２か所とも取ってみる
                                                      RvGeomFuncs.AlwAnalysis,
                                                      false)
                             ||
                             RvGeomFuncs.IsLineOnPoint(gInfo.m_AnalyticalLine,
                                                       hInfo.m_SE[1].m_XYZMM,
                                                       RvGeomFuncs.AlwAnalysis,
                                                       false))
                        {
                            bIsMatched = true;
                            break;
                        }
                    }

                    if (bIsMatched == true)
                    {
                        m_girderInfos.Add(gInfo);
                        continue;
                    }

                    // 間柱Ｙのチェック
                    foreach (ColumnInfo pInfo in m_postInfo)
                    {
                        if (RvGeomFuncs.IsLineOnPoint(gInfo.m_AnalyticalLine,
                                                      pInfo.m_SE[0].m_XYZMM,//間柱Ｙは２か所とも取ってみる
                                                      m_dPostOnBeamAlw,
                                                      false)
                             ||
                             RvGeomFuncs.IsLineOnPoint(gInfo.m_AnalyticalLine,
                                                       pInfo.m_SE[1].m_XYZMM,
                                                       m_dPostOnBeamAlw,
                                                       false))
                        {
                            bIsMatched = true;
                            break;
                        }
                    }

                    if (bIsMatched == true)
                    {
                        m_girderInfos.Add(gInfo);
                        continue;
                    }
                }
            }
            else
            {
                // 通常取込
                m_girderInfos = girderInfos;
            }

            // Rebuilt as main columns followed by posts, replacing the candidate list used above.
            m_selColumnInfos = new List<ColumnInfo>(m_honColumnInfo);
            m_selColumnInfos.AddRange(m_postInfo);

            // Stops with a guidance message and false when no column, girder or brace was
            // gathered.
            if (m_selColumnInfos.Count <= 0 && girderInfos.Count <= 0 && m_braceInfos.Count <= 0)
            {
                prgBar.StopDummySubProgress();
                RvMessageBox.Info("連携対象となる部材が取得できなかったため処理を終了します。\r\n下記の確認を行ってください。\r\n・「マッピング設定 / 編集」で設定しているファミリ選択、鋼材マッピング定義が正しいか。\r\n・連携する部材の解析モデルの作成・接続が行われているか。");
                return false;
            }

            prgBar.StopDummySubProgress();
            // Two sub-steps per girder, one in each girder loop, plus one per post. For example, 3
            // girders and 2 posts give a range of 3 × 2 + 2 = 8.
            prgBar.SetSubRange(Properties.Resources.EXP_PROG_CONNECT_ANALYSYS, 0, m_girderInfos.Count * 2 + m_postInfo.Count , 0);
            bOncolumnFlgfL[0] = bOncolumnFlgfL[1] = false;

            // 梁をトラバース
            foreach (GirderInfo gInfo in m_girderInfos)
            {
                // Reset for each girder so flags from the previous girder do not affect the
                // unattached-column check.
                bOncolumnFlgfL[0] = bOncolumnFlgfL[1] = false;
                //自動中間梁作成
                double dOnColumnAlw = RvGeomFuncs.AlwAnalysis;
                if (OptionAutoMidBeam == true)
                {
                    //部材の剛域計算
                    RvSteel.RvSteel rvSteel = new RvSteel.RvSteel(gInfo.m_Inst);
                    if (rvSteel != null)
                    {
                        // 4.71238898038469:pi+pi/2 1.5707963267948966:pi/2
                        double dAngle = rvSteel.GetStructuralBendDirAngle();

                        // 部材が梁の場合
                        if ((RvGeomFuncs.CompareDouble(Math.Abs(dAngle), Math.PI / 2, RvGeomFuncs.AlwVal) == 0) ||
                            (RvGeomFuncs.CompareDouble(Math.Abs(dAngle), Math.PI * 3 / 2, RvGeomFuncs.AlwVal) == 0))
                        {

                            //柱位置上端に梁端部を接続させないため軸芯からの位置を±させるための補正分を求める
                            double[,] dBbox = rvSteel.GetSolidMinMax(XYZ.BasisX);
                            dOnColumnAlw += RvGeomFuncs.FeetToMm(dBbox[1, 1] - dBbox[0, 1]) / 2d;
                        }
                    }
                }

                //両端SEのチェック(どっちも見ておく)
                for (int i = 0; i < 2; ++i)
                {
                    XYZ ptCheck = gInfo.m_SE[i].m_XYZMM;

                    //本柱判定
                    foreach (ColumnInfo hInfo in m_honColumnInfo)
                    {
                        // The end lies on this column's analytical line, so the column Id is
                        // recorded. With automatic middle beams, an end within dOnColumnAlw of a
                        // column end is a normal end joint. Any other end gets m_bOnColumnFlg,
                        // marking a mid-height joint. Without that option the loop does not break,
                        // so a later matching column overwrites the Id.
                        if (RvGeomFuncs.IsLineOnPoint(hInfo.m_AnalyticalLine, ptCheck, RvGeomFuncs.AlwAnalysis, false))
                        {
                            gInfo.m_SE[i].m_nOnColumnElmId = hInfo.m_Inst.Id;
                            bOncolumnFlgfL[i] = true;
                            if (OptionAutoMidBeam == true)
                            {
                                //柱位置上端に梁端部を接続させないため軸芯からの位置を±させる
                                if (RvGeomFuncs.IsEqualXYZ(ptCheck, hInfo.m_SE[0].m_XYZMM, dOnColumnAlw) ||
                                    RvGeomFuncs.IsEqualXYZ(ptCheck, hInfo.m_SE[1].m_XYZMM, dOnColumnAlw))
                                {
                                    break;
                                }
                                else
                                {
                                    gInfo.m_SE[i].m_bOnColumnFlg = true;
                                    break;
                                }
                            }
                        }
                    }//本柱判定


                    //間柱判定
                    foreach (ColumnInfo hInfo in m_postInfo)
                    {
                        // Posts are checked after main columns, so a post match overwrites the
                        // main column Id and clears this end's main-column flag.
                        if (RvGeomFuncs.IsLineOnPoint(hInfo.m_AnalyticalLine, ptCheck, RvGeomFuncs.AlwAnalysis, false))
                        {
                            gInfo.m_SE[i].m_nOnColumnElmId = hInfo.m_Inst.Id;
                            bOncolumnFlgfL[i] = false;
                            if (OptionAutoMidBeam == true)
                            {
                                //柱位置上端に梁端部を接続させないため軸芯からの位置を±させる
                                if (RvGeomFuncs.IsEqualXYZ(ptCheck, hInfo.m_SE[0].m_XYZMM, dOnColumnAlw) ||
                                    RvGeomFuncs.IsEqualXYZ(ptCheck, hInfo.m_SE[1].m_XYZMM, dOnColumnAlw))
                                {
                                    break;
                                }
                                else
                                {
                                    gInfo.m_SE[i].m_bOnColumnFlg = true;
                                    break;
                                }
                            }
                        }
                    }//間柱判定
                }//両端処理

                //柱不接合判定
                for (int i = 0; i < 2; ++i)
                {
                    // When only this end has a non-negative m_nAttach and it sits on a main
                    // column, that column is recorded as the girder's unattached column. For
                    // example, SE[0].m_nAttach = 0, SE[1].m_nAttach = -1 and end 0 on column C
                    // give m_nonAttachColumnId = C.
                    if (gInfo.m_SE[(i + 1) % 2].m_nAttach < 0 && gInfo.m_SE[i].m_nAttach >= 0)
                    {
                        if (bOncolumnFlgfL[i] == true)
                        {
                            gInfo.m_nonAttachColumnId = gInfo.m_SE[i].m_nOnColumnElmId;
                        }
                    }
                }

                prgBar.SubStep();
            }//梁ループ

            // For each girder end, the first other girder whose analytical line contains that
            // point becomes its supporting beam, and the supporting girder's count grows by one.
            for (int i = 0; i < m_girderInfos.Count; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    for (int k = 0; k < m_girderInfos.Count; k++)
                    {
                        if (i == k)
                        {
                            continue;
                        }

                        if (RvGeomFuncs.IsLineOnPoint(m_girderInfos[k].m_AnalyticalLine, m_girderInfos[i].m_SE[j].m_XYZMM, RvGeomFuncs.AlwAnalysis, true))
                        {
                            m_girderInfos[i].m_SE[j].m_nOnBeamElmId = m_girderInfos[k].m_Inst.Id;
                            m_girderInfos[k].m_nOnBeamCnt++;
                            break;
                        }
                    }

                    // Fallback when no line contains the end. A girder with m_bBeam true and this
                    // end not on a column joins end-to-end with a girder whose m_bBeam is false,
                    // whose matching end is on neither a beam nor a column. The matched end index
                    // is stored in m_nOnBeamOnPnt.
                    if (m_girderInfos[i].m_SE[j].m_nOnBeamElmId == null)
                    {
                        for (int k = 0; k < m_girderInfos.Count; k++)
                        {
                            bool bexit = false;
                            if (i != k && m_girderInfos[i].m_bBeam == true && m_girderInfos[k].m_bBeam == false && m_girderInfos[i].m_SE[j].m_nOnColumnElmId == null)
                            {
                                for (int l = 0; l < 2; ++l)
                                {
                                    if (m_girderInfos[k].m_SE[l].m_nOnBeamElmId == null && RvGeomFuncs.IsEqualXYZ(m_girderInfos[i].m_SE[j].m_XYZMM, m_girderInfos[k].m_SE[l].m_XYZMM, RvGeomFuncs.AlwAnalysis))
                                    {
                                        if (m_girderInfos[k].m_SE[l].m_nOnColumnElmId == null)
                                        {
                                            m_girderInfos[i].m_SE[j].m_nOnBeamElmId = m_girderInfos[k].m_Inst.Id;
                                            m_girderInfos[i].m_SE[j].m_nOnBeamOnPnt = l;
                                            m_girderInfos[k].m_nOnBeamCnt++;
                                            bexit = true;
                                            break;
                                        }
                                    }

                                }
                                if (bexit == true)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                prgBar.SubStep();
            }

            //間柱に関する情報を取得
            foreach (ColumnInfo jInfo in m_postInfo)
            {
                if (jInfo.m_bPost == true)
                {
                    foreach (GirderInfo gInfo in m_girderInfos)
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            // A post end on a girder line within m_dPostOnBeamAlw is linked to it
                            // and flagged. The girder loop does not break, so the last girder
                            // containing that end wins.
                            if (RvGeomFuncs.IsLineOnPoint(gInfo.m_AnalyticalLine, jInfo.m_SE[i].m_XYZMM, m_dPostOnBeamAlw, true))
                            {
                                jInfo.m_SE[i].m_nOnBeamElmId = gInfo.m_Inst.Id;
                                jInfo.m_SE[i].m_bOnBeamFlg = true;
                            }

                            // Runs only while no girder is linked yet. It accepts a girder whose
                            // end coincides with the post end within AlwAnalysis, but not for an
                            // end already flagged as lying on a line.
                            if (jInfo.m_SE[i].m_nOnBeamElmId == null)
                            {
                                // 2つ目のポストの端点と天端梁の点の判定 (ポストと梁の端点が等しいか)
                                for (int j = 0; j < 2; ++j)
                                {
                                    if (RvGeomFuncs.IsEqualXYZ(gInfo.m_SE[j].m_XYZMM, jInfo.m_SE[i].m_XYZMM, RvGeomFuncs.AlwAnalysis) && jInfo.m_SE[i].m_bOnBeamFlg == false)
                                    {
                                        jInfo.m_SE[i].m_nOnBeamElmId = gInfo.m_Inst.Id;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    prgBar.SubStep();
                }
            }//間柱

            //梁インスタンスのソート
            m_girderInfos.Sort(CompareByInfo);

            //コマンド終了時、取り込み部材を選択状態にしたいのでLID渡しておく
            m_TargetElemList = new List<ElementId>();
            foreach (ColumnInfo info in m_selColumnInfos)
            {
                m_TargetElemList.Add(info.m_Inst.Id);
            }
            foreach (GirderInfo info in m_girderInfos)
            {
                m_TargetElemList.Add(info.m_Inst.Id);
            }
            foreach (BraceInfo info in m_braceInfos)
            {
                m_TargetElemList.Add(info.m_Inst.Id);
            }

            return true;
        }

        #region 階情報出力
        /// <summary>
        /// レベルの処理を行います。
        /// </summary>
        private void ProcessLevel()
        {
            // Dummy levels are created first so that SetItemLevel can take them into account
            // through m_DummyLevels.
            CreateDummyLevel();
            //レベルデータ設定
            SetLevelMgr();

            for (int i = 0; i < m_selColumnInfos.Count; i++)
            {
                ColumnInfo columnInfo = m_selColumnInfos[i];
                // ref applies to the local variable, so only changes made to the info object
                // itself reach the list entry.
                SetItemLevel(ref columnInfo, m_dKaiMarumeAlw, true, m_DummyLevels);
            }
            //通常の梁は大梁レベル設定
            for (int i = 0; i < m_girderInfos.Count; i++)
            {
                GirderInfo girderInfo = m_girderInfos[i];
                SetItemLevel(ref girderInfo, m_dKaiMarumeAlw, true, m_DummyLevels);

                // In panel-zone mode the girder takes the level of the column top it is joined to,
                // with end 0 preferred over end 1. If neither end is joined, the level from
                // SetItemLevel stays.
                if (ImportProcessMode == SteelImport.enProcessMode.SingleCreatePanelZone)
                {
                    GirderInfo.SEPoint posinfo0 = girderInfo.m_SE[0];
                    GirderInfo.SEPoint posinfo1 = girderInfo.m_SE[1];
                    Level level0 = null, level1 = null;

                    if (posinfo0.m_JointForPanelZone != null)
                    {
                        level0 = posinfo0.m_JointForPanelZone.m_Level;
                    }

                    if (posinfo1.m_JointForPanelZone != null)
                    {
                        level1 = posinfo1.m_JointForPanelZone.m_Level;
                    }

                    // ２つの端点のどちらかを優先する
                    if (level0 != null)
                    {
                        girderInfo.m_Level = level0;
                    }
                    else if (level1 != null)
                    {
                        girderInfo.m_Level = level1;
                    }
                }

            }
        }
        /// <summary>
        /// ダミーレベルの作成処理
        /// </summary>
        /// <returns>true/false</returns>
        private bool CreateDummyLevel()
        {
            //レベル追加処理

            if (OptionCreateDumLevel == SteelDetailOption.enDumLevel.None)
            {
                return true;
            }
            List<double> dumLevelsFeet = new List<double>();
            RvLevelManager wkLevelMgr = new RvLevelManager(DbDoc);
            wkLevelMgr.SetLevel(DbDoc, 1);

            //情報からの情報の取得
            foreach (ColumnInfo info in m_honColumnInfo)
            {
                // Under the Option setting, only main columns whose extension-storage value reads
                // successfully and equals 1 contribute dummy levels.
                if (OptionCreateDumLevel == SteelDetailOption.enDumLevel.Option)
                {
                    int nVal0 = 0;
                    if (!SteelExtensionStorage.Instance.GetElementMainExtStorage01(ref nVal0, DbDoc, info.m_Inst.Id) || nVal0 != 1)
                    {
                        continue;
                    }
                }
                AddDummyLevel(info, ref dumLevelsFeet, ref wkLevelMgr);
            }

            // Base mode also adds post end heights, regardless of the Option filter above.
            if (ImportProcessMode == SteelImport.enProcessMode.SingleCreateBase)
            {
                //間柱Yも見る
                foreach (ColumnInfo info in m_postInfo)
                {
                    AddDummyLevel(info, ref dumLevelsFeet, ref wkLevelMgr);
                }
            }

            // Sorted ascending so the levels are created from the lowest height up and receive
            // increasing numbers.
            dumLevelsFeet.Sort();
            //レベル名称作成には、一意な名称を先に作成しておいて排除して行く必要がある
            int nNum = 0;
            foreach (double z in dumLevelsFeet)
            {
                // Each level gets its own transaction. An exception is logged and rolls back only
                // that level, the rest are still created, and the method still returns true.
                using (Transaction tran = new Transaction(DbDoc, "Level Create"))
                {
                    tran.Start();
                    try
                    {
                        Level level = Level.Create(DbDoc, z);
                        bool bExit;
                        string sName;
                        // nNum increases until a name of the form "**n" is not found in
                        // wkLevelMgr. For example, if "**1" already exists, the first new level
                        // becomes "**2". nNum carries over between levels, so new names never
                        // repeat each other.
                        do
                        {
                            bExit = true;
                            nNum++;
                            sName = "**" + nNum.ToString();
                            Level collector = wkLevelMgr.GetName(sName);
                            if (collector == null)
                            {
                                bExit = false;
                            }
                        }
                        while (bExit == true);
                        level.Name = sName;
                        m_DummyLevels.Add(level);
                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        string sMessage = string.Format("レベル自動作成処理で例外が発生しました。{0}", ex.Message);
                        LogTrace(true, SteelLogOut.HeaderExportGrid, sMessage);
                        tran.RollBack();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Collects each column end height, in feet, for which no existing level lies within
        /// m_dKaiMarumeAlw mm and no already collected height is strictly closer than that
        /// tolerance. For example, with 10 mm, ends at 3000 mm and 3005 mm with no existing level
        /// yield only 3000 mm.
        /// </summary>
        private void AddDummyLevel(ColumnInfo info, ref List<double> dumLevelsFeet, ref RvLevelManager wkLevelMgr)
        {
            for (int i = 0; i < 2; ++i)
            {
                double z = info.m_SE[i].m_XYZFeet.Z;
                double zmm = info.m_SE[i].m_XYZMM.Z;

                //レベルがあるかどうか
                Level ptLevelnear = wkLevelMgr.GetNearLevel(zmm, m_dKaiMarumeAlw);
                if (ptLevelnear == null)
                {
                    bool bAdd = true;
                    //ダミーレベル追加
                    foreach (double d in dumLevelsFeet)
                    {
                        if (Math.Abs(RvGeomFuncs.FeetToMm(d) - zmm) < m_dKaiMarumeAlw)
                        {
                            bAdd = false;
                            break;
                        }
                    }
                    if (bAdd)
                    {
                        dumLevelsFeet.Add(z);
                    }
                }
            }//２点分
        }
        #endregion


        /// <summary>
        /// 共通情報の出力
        /// </summary>
        /// <returns></returns>
        private bool OutputCommon()
        {
            // A new GUID is generated on every run, so two exports of the same model carry
            // different identifiers.
            Guid guid = Guid.NewGuid();
            string sBuilding = Path.GetFileNameWithoutExtension(DbDoc.PathName);
            // A failure is logged and returned, and Main then stops with ErrorCode.OutputCommon
            // before any member is gathered.
            bool bRet = m_stb.SetCommon(guid.ToString(), sBuilding, "RevitToSkelton", null, null);
            if (!bRet)
            {
                LogTrace(true, SteelLogOut.HeaderExportCommon, "共通情報設定に失敗");
            }
            return bRet;
        }
    }
}
