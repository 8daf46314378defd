/*
 * Base for the steel detail commands. Execute runs the host set-up, an optional license check,
 * then loads system settings, project settings and the mapping XML, whose file name comes from the
 * system settings, before handing off to the virtual ExecuteMain. The log helpers all write to the
 * shared SteelLogOut singleton and quietly do nothing while it is closed. The selection and export
 * helpers all decide member kinds through IsSelectTarget. Other members collect a view's detail
 * elements, override display colours, find column bases, run the external detail program and
 * license tool, and remove unused DirectShapeTypes. SymbolMgr is created lazily once per command
 * object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// 鉄骨詳細コマンドの基底クラス。
    /// ドキュメント・パスの取得、ライセンス(HASP)の確認、設定の読み込みの後にExecuteMainを呼び出す
    /// </summary>
    public partial class SteelCommandBase : RvCommandBase
    {
        /// <summary>
        /// 詳細プログラム連携の設定ファイル(SfxEnviroment.ini)のSettingセクション
        /// </summary>
        public class SettingInfo
        {
            /// <summary>
            /// SkeltonMasterExec sets every property before writing the section, then reads the
            /// section back after the external program exits and uses only CmdArg9, so the ini file
            /// carries data both ways.
            /// </summary>
            public string CmdArg1 { get; set; }     //!< 引数1(プロジェクトファイル等)
            public string CmdArg2 { get; set; }     //!< 引数2
            public string CmdArg3 { get; set; }     //!< 引数3
            public string CmdArg4 { get; set; }     //!< 引数4
            public string CmdArg5 { get; set; }     //!< 引数5(ログファイル)
            public string CmdArg6 { get; set; }     //!< 引数6(ログレベル)
            public string CmdArg7 { get; set; }     //!< 引数7(この設定ファイル)
            public string CmdArg8 { get; set; }     //!< 引数8(処理フラグ)
            public string CmdArg9 { get; set; }     //!< 引数9(マスター名称)
        }

        /// <summary>
        /// ライセンス(HASP)を確認する場合true
        /// </summary>
        protected bool m_bCheckHASP = true;

        /// <summary>
        /// アプリケーション
        /// </summary>
        protected App m_App = App.thisApp;

        /// <summary>
        /// ライセンスコード入力ツール(詳細プログラムのtoolフォルダ)
        /// </summary>
        public const string LICENSE_TOOL_NAME = "WinMessage.exe";

        /// <summary>
        /// システム共通設定
        /// </summary>
        public SteelSystemCommon SystemCommon { get { return SteelSystemCommon.Instance; } }

        /// <summary>
        /// 連携データの拡張プロパティの識別子
        /// </summary>
        public static string m_sStbExtIdentifier = RvSteel.RvSTBridge.ExtIdentifier;

        /// <summary>
        /// 共有のログを開く(基準のファイルと同じフォルダ)
        /// </summary>
        /// <param name="sBasePath">基準のファイル(連携データ等)</param>
        /// <param name="code">コマンド</param>
        /// <param name="mode">実行モード</param>
        /// <returns>開けた場合true</returns>
        public bool LogOpen(string sBasePath, SteelSystemCommon.CommandCode code, SteelSystemCommon.ExecuteMode mode)
        {
            // The file name is built by SystemCommon from the base path, command and mode.
            string sLogFile = SystemCommon.GetLogFile(sBasePath, code, mode);
            return SteelLogOut.Instance.LogOpen(sLogFile, RvLogOut.logOutLevel.Log, true);
        }

        /// <summary>
        /// 共有のログをプロジェクトと同じフォルダに開く
        /// </summary>
        public bool LogOpen(SteelSystemCommon.CommandCode code, SteelSystemCommon.ExecuteMode mode)
        {
            // Uses the active document's path as the base, so the log goes beside the project
            // file.
            return LogOpen(DbDoc.PathName, code, mode);
        }

        /// <summary>
        /// 共有のログに出力する(見出しなし)
        /// </summary>
        public static void LogTrace(bool bError, string sMsg)
        {
            // Formatting is skipped because no arguments are passed, so braces in sMsg are written
            // as they stand.
            LogOutput(RvLogOut.logOutLevel.Log, bError, string.Empty, sMsg);
        }

        /// <summary>
        /// 共有のログに日時と使用メモリを付けて出力する
        /// </summary>
        /// <returns>出力した場合true(ログが開いていない場合false)</returns>
        public bool LogTraceDateAndMemory(bool bError, string sMsg)
        {
            // Delegates with an empty header and no arguments, so sMsg is not treated as a format.
            return LogTraceDateAndMemory(bError, string.Empty, sMsg);
        }

        /// <summary>
        /// 共有のログに日時と使用メモリを付けて出力する
        /// </summary>
        /// <returns>出力した場合true(ログが開いていない場合false)</returns>
        public bool LogTraceDateAndMemory(bool bError, string sHeader, string sFormat, params object[] args)
        {
            // The message is formatted first and then passed as an argument, so braces in its
            // result cannot break the outer format. For example, 12,641,280 bytes in use divided
            // by 1024 is 12345, shown with N0 as 12,345KB.
            string sMsg = (args != null && args.Length > 0) ? string.Format(sFormat, args) : sFormat;
            return LogOutput(RvLogOut.logOutLevel.Log, bError, sHeader, "{0} [{1:yyyy/MM/dd HH:mm:ss} {2:N0}KB]",
                sMsg, DateTime.Now, GC.GetTotalMemory(false) / 1024);
        }

        private static bool LogOutput(RvLogOut.logOutLevel level, bool bError, string sHeader, string sFormat, params object[] args)
        {
            // Singleton shared by every command, so any command's open log receives output from
            // all these helpers.
            RvLogOut log = SteelLogOut.Instance;
            // While no log is open, every LogTrace variant returns here, so callers need not check
            // first.
            if (!log.IsOpen())
            {
                return false;
            }
            string sMsg = (args != null && args.Length > 0) ? string.Format(sFormat, args) : sFormat;
            // A null header becomes empty, and the error flag chooses the Error or Info prefix
            // that the log builds.
            string sPre = log.GetPreStr(bError ? RvLogOut.logInfoLevel.Error : RvLogOut.logInfoLevel.Info, sHeader ?? string.Empty);
            log.Trace(level, 0, sPre + sMsg);
            return true;
        }

        /// <summary>
        /// ドキュメントの解析モデルと構造部材の関連付けの管理
        /// </summary>
        public Autodesk.Revit.DB.Structure.AnalyticalToPhysicalAssociationManager AnalyticalMgr
        {
            // Fetched from the document on each access, not cached.
            get { return Autodesk.Revit.DB.Structure.AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(DbDoc); }
        }

        /// <summary>
        /// 共有のログ(SteelLogOut)に見出し付きで出力する
        /// </summary>
        /// <param name="bError">エラーとして出力する場合true(行頭に"E")</param>
        /// <param name="sHeader">見出し</param>
        /// <param name="sFormat">出力する文字列(argsがある場合は書式)</param>
        /// <param name="args">書式の引数</param>
        public static void LogTrace(bool bError, string sHeader, string sFormat, params object[] args)
        {
            // The bool from LogOutput is dropped; use LogTraceDateAndMemory to learn whether the
            // line was written.
            LogOutput(RvLogOut.logOutLevel.Log, bError, sHeader, sFormat, args);
        }

        /// <summary>
        /// 共有のログ(SteelLogOut)に見出し付きでデバッグ情報を出力する(デバッグレベルで開いている場合のみ)
        /// </summary>
        /// <param name="sHeader">見出し</param>
        /// <param name="sFormat">出力する文字列(argsがある場合は書式)</param>
        /// <param name="args">書式の引数</param>
        public static void LogTraceDebug(string sHeader, string sFormat, params object[] args)
        {
            // Always written as Info at Debug level; whether it appears depends on the level the
            // log was opened with.
            LogOutput(RvLogOut.logOutLevel.Debug, false, sHeader, sFormat, args);
        }

        /// <summary>
        /// コマンドの処理を行います。
        /// ドキュメントとパスを取得し、ライセンスを確認して設定を読み込んだ後にExecuteMainを呼び出します。
        /// </summary>
        /// <param name="cmdData">[in]コマンドデータ</param>
        /// <param name="msg">[in]コメント</param>
        /// <param name="elems">[in]要素Set</param>
        /// <returns>コマンド処理結果</returns>
        public override Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // If the host set-up fails, its result is returned as is and none of the steps below
            // run.
            Result res = base.Execute(cmdData, ref msg, elems);
            if (res != Result.Succeeded)
            {
                return res;
            }

            // A derived command can set m_bCheckHASP to false to skip the license check.
            if (m_bCheckHASP)
            {
                // LoginNetHASPは詳細プログラムのフォルダやフィーチャIDがない場合、ログインせずに0を返す。
                // ログインに成功した場合のみHLタイプが2になるため、両方を確認する
                if (m_App.LoginNetHASP(true) != 0)
                {
                    // This failure only sets msg for the host to report; the type check below also
                    // shows a dialog.
                    msg = "ライセンスが確認できないため、コマンドを実行できません。";
                    return Result.Failed;
                }
                if (m_App.m_nHaspHLType != 2)
                {
                    msg = "ライセンスが確認できないため、コマンドを実行できません。";
                    RvMessageBox.Error(msg, null);
                    return Result.Failed;
                }
            }

            // Order matters: the mapping file name read by SteelDefineXmlPath comes from these
            // system settings, so they load first. Project settings load only when a document is
            // open.
            SystemCommon.LoadXml(AssemblyPath);
            if (DbDoc != null)
            {
                SystemCommon.LoadProjectXml(DbDoc.PathName);
            }
            SteelDefine.Instance.LoadXml(AssemblyPath, SteelDefineXmlPath);

            // Reached only after a successful set-up, so ExecuteMain can rely on loaded settings
            // and mapping.
            return ExecuteMain(cmdData, ref msg, elems);
        }

        /// <summary>
        /// コマンドの主処理。派生クラスで実装する
        /// </summary>
        /// <param name="cmdData">[in]コマンドデータ</param>
        /// <param name="msg">[in]コメント</param>
        /// <param name="elems">[in]要素Set</param>
        /// <returns>コマンド処理結果</returns>
        public virtual Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // The default fails and names the concrete command type, so a command that does not
            // override ExecuteMain is obvious.
            msg = string.Format("コマンド[{0}]の処理がありません。", GetType().Name);
            return Result.Failed;
        }

        /// <summary>
        /// 選択セットを解除する
        /// </summary>
        /// <param name="bRefresh">アクティブビューを再表示する場合true</param>
        public void ClearSelectedElementIds(bool bRefresh)
        {
            // An empty list clears the whole selection.
            UiDoc.Selection.SetElementIds(new List<ElementId>());
            if (bRefresh)
            {
                UiDoc.RefreshActiveView();
            }
        }

        /// <summary>
        /// 設定のアセンブリロール名称のプレフィックスで、アセンブリ管理を作成する
        /// </summary>
        /// <returns>アセンブリ管理(連番の初期値は未設定。名称を付ける前にSetAssemblyNameCountを呼ぶ)</returns>
        public SteelAssemblyManager CreateAssemblyManager()
        {
            // Thirteen prefixes passed by position, so this order must match the manager's
            // constructor.
            return new SteelAssemblyManager(DbDoc,
                SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_GJ),
                SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_BJ),
                SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_CJ),
                SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_PJ),
                SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_VJ),
                SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_GGJ),
                SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_BGJ),
                SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_CGJ),
                SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_PGJ),
                SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_VGJ),
                SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_PZ),
                SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_BPL),
                SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.ASSEMBLY_PREFIX_DUMBPL));
        }

        /// <summary>
        /// ビュー内の詳細部材を取得する。
        /// アセンブリインスタンスと、どのアセンブリにも含まれない要素(ボルト等)を分けて返す
        /// </summary>
        /// <param name="assemblyIds">[in/out]アセンブリインスタンスのIDリスト(追加する)</param>
        /// <param name="elementIds">[in/out]アセンブリに含まれない要素のIDリスト(追加する)</param>
        /// <param name="threadBar">進捗バー(null可)。キャンセルされた場合は中断する</param>
        /// <param name="log">トレース出力先のログ(null可)</param>
        /// <param name="view">対象ビュー</param>
        /// <param name="onlyNoDetailElement">ビューで非表示になっている要素のみを取得する場合true(再表示用)、表示中の要素のみの場合false</param>
        /// <param name="onlyDetailElement">詳細部材の情報(拡張ストレージ)を持つ要素のみを取得する場合true</param>
        /// <param name="owner">メッセージの親ウィンドウ(null可)</param>
        /// <returns>処理結果(0:正常 1:キャンセル -1:対象外のビュー)</returns>
        public int GetDetailElementIds(ref List<ElementId> assemblyIds, ref List<ElementId> elementIds, RvTreadProgressBar threadBar, RvLogOut log,
            View view, bool onlyNoDetailElement = false, bool onlyDetailElement = false, System.Windows.Forms.IWin32Window owner = null)
        {
            // Template views are rejected with a message and -1 before any element is read.
            if (view == null || view.IsTemplate)
            {
                RvMessageBox.Error("詳細部材を取得できないビューです。", owner);
                return -1;
            }

            // ビューに表示できる要素(モデル要素とこのビューの注釈)を集める
            List<Element> viewElems = new List<Element>();
            // Every non-type element in the document is scanned, not only those owned by the view,
            // so run time grows with the whole model.
            foreach (Element elem in new FilteredElementCollector(DbDoc).WhereElementIsNotElementType())
            {
                // Elements that cannot be hidden in the view are never returned.
                if (!elem.CanBeHidden(view))
                {
                    continue;
                }
                // 再表示は非表示の要素、非表示は表示中の要素が対象
                if (elem.IsHidden(view) != onlyNoDetailElement)
                {
                    // With onlyNoDetailElement true only hidden elements pass, and with false only
                    // visible ones, so re-showing and hiding each see the opposite set.
                    continue;
                }
                viewElems.Add(elem);
            }

            if (threadBar != null)
            {
                // The range is the candidate count, and the second loop advances the position by
                // one per candidate.
                threadBar.SetRange(0, viewElems.Count);
            }

            // アセンブリの構成要素はアセンブリ側で扱う
            HashSet<ElementId> memberIds = new HashSet<ElementId>();
            foreach (Element elem in viewElems)
            {
                AssemblyInstance asmbInst = elem as AssemblyInstance;
                if (asmbInst != null)
                {
                    // Only assemblies among the candidates give member ids, so a member whose
                    // assembly was filtered out is treated as a loose element.
                    memberIds.UnionWith(asmbInst.GetMemberIds());
                }
            }

            // Counters for the log line only; positions drive the progress bar.
            int nAssembly = 0;
            int nElement = 0;
            int nPos = 0;
            foreach (Element elem in viewElems)
            {
                if (threadBar != null)
                {
                    // Cancel is checked before each element; ids already appended stay in the
                    // caller's lists when 1 is returned.
                    if (threadBar.Canceled)
                    {
                        if (log != null)
                        {
                            log.Trace(RvLogOut.logOutLevel.Log, 0, "詳細部材の取得がキャンセルされました。");
                        }
                        return 1;
                    }
                    threadBar.SetPos(++nPos);
                }

                // Assemblies are always added, even when onlyDetailElement is set.
                if (elem is AssemblyInstance)
                {
                    assemblyIds.Add(elem.Id);
                    nAssembly++;
                    continue;
                }
                // Assembly members are skipped so each is handled through its assembly.
                if (memberIds.Contains(elem.Id))
                {
                    continue;
                }
                // Only the success of the storage read matters; its out values are not used.
                if (onlyDetailElement)
                {
                    string sGroupType;
                    string sPartsType;
                    int nCreatePosition;
                    int nCreateFlag;
                    if (!SteelCommonFuncs.GetDetailStorage(DbDoc, elem.Id, out sGroupType, out sPartsType, out nCreatePosition, out nCreateFlag))
                    {
                        continue;
                    }
                }
                elementIds.Add(elem.Id);
                nElement++;
            }

            if (log != null)
            {
                // Reports how many assemblies and loose elements were added in this call.
                log.Trace(RvLogOut.logOutLevel.Log, 0, "ビュー[{0}]の詳細部材 アセンブリ:{1} 要素:{2}", view.Name, nAssembly, nElement);
            }
            return 0;
        }

        /// <summary>
        /// 終了メッセージを表示する
        /// </summary>
        /// <param name="sMsg">追加のメッセージ(空の場合は終了のみ)</param>
        public void EndMessageDialog(string sMsg = "")
        {
            // The optional text goes on a new line under the resource's end message.
            string sText = Properties.Resources.COM_COMMAND_END;
            if (!string.IsNullOrEmpty(sMsg))
            {
                sText += "\n" + sMsg;
            }
            RvMessageBox.Info(sText, null);
        }

        /// <summary>
        /// 詳細部材の種別プレフィックスを設定から取得する
        /// </summary>
        public void GetSystemCommonTypePrefix(out string pfWPL, out string pfJH, out string pfBh, out string pfBPL, out string pfDIA,
            out string pfGS, out string pfSTP, out string pfGWPL, out string pfGHPL, out string pfCPLC, out string pfCPLD,
            out string pfCPLE, out string pfDUMPL, out string pfCHPL, out string pfCWPL, out string pfHPL, out string pfCPLG)
        {
            // Each out value comes from the settings key of the same suffix.
            pfWPL = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TYPE_PREFIX_WPL);
            pfJH = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TYPE_PREFIX_JH);
            pfBh = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TYPE_PREFIX_BH);
            pfBPL = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TYPE_PREFIX_BPL);
            pfDIA = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TYPE_PREFIX_DIA);
            pfGS = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TYPE_PREFIX_GS);
            pfSTP = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TYPE_PREFIX_STP);
            pfGWPL = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TYPE_PREFIX_GWPL);
            pfGHPL = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TYPE_PREFIX_GHPL);
            pfCPLC = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TYPE_PREFIX_CPLC);
            pfCPLD = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TYPE_PREFIX_CPLD);
            pfCPLE = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TYPE_PREFIX_CPLE);
            pfDUMPL = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TYPE_PREFIX_DUMPL);
            pfCHPL = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TYPE_PREFIX_CHPL);
            pfCWPL = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TYPE_PREFIX_CWPL);
            pfHPL = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TYPE_PREFIX_HPL);
            pfCPLG = SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TYPE_PREFIX_CPLG);
        }

        /// <summary>
        /// 詳細プログラムのマスターの選択(確認)を実行し、選択されたマスター名称をドキュメントに保存する
        /// </summary>
        /// <param name="bSet">マスターを選択する場合true、現在のマスターを確認する場合false</param>
        /// <param name="sMasterName">[out]マスター名称</param>
        /// <returns>処理結果(詳細プログラムがキャンセル・エラー終了した場合Cancelled)</returns>
        public Result SkeltonMasterExec(bool bSet, out string sMasterName)
        {
            // Stays empty on every path except success.
            sMasterName = string.Empty;
            string sSfxHome;
            // A negative result means the detail program's folder was not found, and nothing is
            // launched.
            if (SteelCommonFuncs.GetSfxPath(out sSfxHome, null, true) < 0)
            {
                return Result.Failed;
            }

            SteelCreateDataStorage.CommonData01 data = new SteelCreateDataStorage.CommonData01();
            SteelCreateDataStorage.Instance.GetCommonData01(ref data, DbDoc);
            // The first entry of the array holds the current master; if it is empty the default
            // name is sent instead.
            string sCurrent = data.sSkeletonNameAry[0];
            if (string.IsNullOrEmpty(sCurrent))
            {
                sCurrent = SteelCommonConst.CadToKey.MASTER_DEFAULT;
            }

            // 連携の設定ファイルはマシン毎の作業フォルダに作成する
            string sWkinp = Path.Combine(sSfxHome, SteelCommonConst.CadToKey.CAD_WKINP, Environment.MachineName);
            Directory.CreateDirectory(sWkinp);
            string sIniFile = Path.Combine(sWkinp, Properties.Resources.INI_SFX_MANAGER);
            RvIniFile.InitSection<SettingInfo>(Properties.Resources.INI_SFX_SEC_SETTING, sIniFile);

            SettingInfo settingInfo = new SettingInfo();
            settingInfo.CmdArg1 = DbDoc.PathName;
            settingInfo.CmdArg2 = SteelCommonConst.CadToKey.CMD_COMMON_NON;
            settingInfo.CmdArg3 = SteelCommonConst.CadToKey.CMD_COMMON_NON;
            settingInfo.CmdArg4 = SteelCommonConst.CadToKey.CMD_COMMON_NON;
            settingInfo.CmdArg5 = SteelCommonConst.CadToKey.CMD_COMMON_NON;
            settingInfo.CmdArg6 = SteelCommonConst.CadToKey.CMD_COMMON_NON;
            settingInfo.CmdArg7 = sIniFile;
            // The same flag is also passed on the command line below, so the program gets the mode
            // both ways.
            settingInfo.CmdArg8 = bSet ? SteelCommonConst.CadToKey.AUTO_FLG_MASSET : SteelCommonConst.CadToKey.AUTO_FLG_MASCHK;
            settingInfo.CmdArg9 = sCurrent;
            RvIniFile.Write<SettingInfo>(Properties.Resources.INI_SFX_SEC_SETTING, settingInfo, sIniFile);

            string sExePath;
            string sToolPath;
            // The ini path is quoted because it may contain spaces.
            string sArg = string.Format("{0} {1} \"{2}\"", SteelCommonConst.CadToKey.CMD_COMMON_ARG_NOBOOT, settingInfo.CmdArg8, sIniFile);
            ProcessStartInfo processInfo = m_App.GetSkeltonProsess(sSfxHome, sArg, out sExePath, out sToolPath);
            try
            {
                using (Process process = Process.Start(processInfo))
                {
                    // Blocks until the program exits; a non-zero exit code returns Cancelled
                    // without reading the ini file or changing stored data.
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        return Result.Cancelled;
                    }
                }
            }
            catch (SystemException ex)
            {
                RvMessageBox.Error(string.Format("詳細プログラムを起動できませんでした。\n{0}\n{1}", sExePath, ex.Message), null);
                return Result.Failed;
            }

            // 詳細プログラムが設定ファイルに書き戻したマスター名称を保存する
            SettingInfo result = RvIniFile.Read<SettingInfo>(Properties.Resources.INI_SFX_SEC_SETTING, sIniFile);
            if (string.IsNullOrEmpty(result.CmdArg9))
            {
                RvMessageBox.Error("詳細プログラムからマスター名称が返されませんでした。", null);
                return Result.Failed;
            }
            // The master name and the created flag are changed together in the record read above,
            // and other fields are written back unchanged.
            data.sSkeletonNameAry[0] = result.CmdArg9;
            data.isSkeletonCreate = true;
            if (!SteelCreateDataStorage.Instance.SetCommonData01(data, DbDoc, null, RvCommonFuncs.RbnBtnSkeMasterText))
            {
                RvMessageBox.Error("マスター名称をプロジェクトに保存できませんでした。", null);
                return Result.Failed;
            }
            // Set only after the document write succeeds.
            sMasterName = result.CmdArg9;
            return Result.Succeeded;
        }

        /// <summary>
        /// ライセンスコード入力ツールを実行する
        /// </summary>
        /// <param name="sOption">ツールに渡すオプションとメッセージ</param>
        /// <param name="sMsg">[out]ツールが出力したメッセージ</param>
        /// <returns>ツールの終了コード(0:正常 1:キャンセル その他:エラー、起動できない場合-1)</returns>
        public int WinMessageExec(string sOption, ref string sMsg)
        {
            string sSfxHome;
            if (SteelCommonFuncs.GetSfxPath(out sSfxHome, null, true) < 0)
            {
                return -1;
            }

            // The tool's folder is also its working directory, so relative paths it uses resolve
            // there.
            string sToolPath = Path.Combine(sSfxHome, "tool");
            ProcessStartInfo processInfo = new ProcessStartInfo()
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
                FileName = Path.Combine(sToolPath, LICENSE_TOOL_NAME),
                Arguments = sOption,
                WorkingDirectory = sToolPath,
            };
            // EnvironmentVariables can be set because UseShellExecute is false; the tool gets the
            // detail program's folder this way.
            processInfo.EnvironmentVariables["SFX_HOME"] = sSfxHome;
            try
            {
                using (Process process = Process.Start(processInfo))
                {
                    // Output is read to the end before waiting, since waiting first can deadlock
                    // once the child fills the redirected output buffer.
                    sMsg = process.StandardOutput.ReadToEnd().Trim();
                    process.WaitForExit();
                    return process.ExitCode;
                }
            }
            catch (SystemException ex)
            {
                // A start failure gives -1, the same as a missing folder, with the reason in sMsg.
                sMsg = string.Format("ライセンスコード入力ツールを起動できませんでした。\n{0}\n{1}", processInfo.FileName, ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// ファミリシンボル管理(コマンド毎に作成)
        /// </summary>
        private RvSteel.RvSteelSymbolManager m_symbolMgr = null;

        /// <summary>
        /// ファミリシンボル管理。ロードするファミリのパスはCheckExistFamilyで登録する
        /// </summary>
        public RvSteel.RvSteelSymbolManager SymbolMgr
        {
            get
            {
                if (m_symbolMgr == null)
                {
                    // Created on first use for this command object and shares the shared log.
                    m_symbolMgr = new RvSteel.RvSteelSymbolManager(DbDoc, SteelLogOut.Instance);
                }
                return m_symbolMgr;
            }
        }

        /// <summary>
        /// マッピングファイル(鋼材定義XML)のファイル名(アセンブリフォルダからの相対)
        /// </summary>
        public string SteelDefineXmlPath
        {
            // Read from the system settings each time, so it is valid only after Execute has
            // loaded them.
            get { return SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.STEEL_DEFINE_XML); }
        }

        /// <summary>
        /// エラー終了のメッセージを表示する
        /// </summary>
        /// <param name="sMsg">追加のメッセージ(空の場合は終了のみ)</param>
        public void EndMessageErrDialog(string sMsg = "")
        {
            string sText = "処理中にエラーが発生しました。";
            if (!string.IsNullOrEmpty(sMsg))
            {
                sText += "\n" + sMsg;
            }
            RvMessageBox.Error(sText, null);
        }

        /// <summary>
        /// ドキュメントにないファミリについて、ファミリフォルダ(FAMILY_PATH)のファミリファイルをロード対象に登録する
        /// </summary>
        /// <param name="famNameList">ファミリ名のリスト</param>
        /// <returns>0:正常 -1:ファミリフォルダを検索できない</returns>
        public int CheckExistFamily(List<string> famNameList)
        {
            // The family folder comes from settings; the symbol manager does the lookup.
            return SymbolMgr.CheckExistFamily(SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.FAMILY_PATH), famNameList);
        }

        /// <summary>
        /// 部材を選択する。選択セットがある場合は選択セットから、ない場合はユーザーが選択する。
        /// 対象外の部材は除く
        /// </summary>
        /// <param name="selBuzai">[out]選択された部材</param>
        /// <param name="objType">選択の種類</param>
        /// <param name="sPrompt">選択時のメッセージ</param>
        /// <param name="pSelectColm">柱を対象とする場合true</param>
        /// <param name="pSelectPost">間柱を対象とする場合true</param>
        /// <param name="pSelectBeam">大梁を対象とする場合true</param>
        /// <param name="pSelectMiddleBeam">小梁を対象とする場合true</param>
        /// <param name="pSelectBrace">ブレースを対象とする場合true</param>
        /// <param name="pSelectResetColm">RC柱を対象とする場合true</param>
        /// <param name="pCheckExclusion">連携対象外に設定済みの部材を除く場合true</param>
        /// <returns>選択された部材数(キャンセルの場合0) -1:選択に失敗</returns>
        public int SelectPickBuzai(ref List<FamilyInstance> selBuzai, Autodesk.Revit.UI.Selection.ObjectType objType, string sPrompt,
            bool pSelectColm = true, bool pSelectPost = true, bool pSelectBeam = true, bool pSelectMiddleBeam = true, bool pSelectBrace = true,
            bool pSelectResetColm = true, bool pCheckExclusion = false)
        {
            // Cleared first, so the list is empty after a cancel or failure.
            selBuzai.Clear();
            List<Element> elems = new List<Element>();
            try
            {
                // A preselection takes priority and all of it is used; the user is prompted only
                // when nothing is selected.
                ICollection<ElementId> selIds = UiDoc.Selection.GetElementIds();
                if (selIds.Count > 0)
                {
                    foreach (ElementId id in selIds)
                    {
                        elems.Add(DbDoc.GetElement(id));
                    }
                }
                else
                {
                    foreach (Reference r in UiDoc.Selection.PickObjects(objType, sPrompt))
                    {
                        elems.Add(DbDoc.GetElement(r));
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // Cancel returns 0, the same count as a selection with no target members.
                return 0;
            }
            catch (Exception)
            {
                // Any other exception returns -1.
                return -1;
            }

            foreach (Element elem in elems)
            {
                FamilyInstance fi = elem as FamilyInstance;
                // Non-instance elements are dropped, and Contains stops the same member being
                // listed twice.
                if (fi != null && !selBuzai.Contains(fi)
                    && IsSelectTarget(fi, pSelectColm, pSelectPost, pSelectBeam, pSelectMiddleBeam, pSelectBrace, pSelectResetColm, pCheckExclusion))
                {
                    selBuzai.Add(fi);
                }
            }
            return selBuzai.Count;
        }

        /// <summary>
        /// 部材が選択の対象の種類かどうか
        /// </summary>
        /// <param name="pCheckExclusion">連携対象外に設定済みの部材を対象外とする場合true</param>
        /// <returns>対象の場合true</returns>
        private static bool IsSelectTarget(FamilyInstance fi,
            bool pSelectColm, bool pSelectPost, bool pSelectBeam, bool pSelectMiddleBeam, bool pSelectBrace, bool pSelectResetColm, bool pCheckExclusion)
        {
            bool bTarget = false;
            // Model types not listed below leave bTarget false.
            switch (SteelDefine.Instance.GetModelType(fi))
            {
            case SteelDefine.ModelType.Column:
                // Steel columns are split by IsPost, so a post follows pSelectPost and any other
                // column follows pSelectColm.
                bTarget = new SteelColm(fi).IsPost() ? pSelectPost : pSelectColm;
                break;
            case SteelDefine.ModelType.RCColumn:
                bTarget = pSelectResetColm;
                break;
            case SteelDefine.ModelType.Girder:
            // RC girders share the girder flag; no separate flag exists for them.
            case SteelDefine.ModelType.RCGirder:
                bTarget = pSelectBeam;
                break;
            case SteelDefine.ModelType.Beam:
                bTarget = pSelectMiddleBeam;
                break;
            case SteelDefine.ModelType.Brace:
                bTarget = pSelectBrace;
                break;
            }
            // The exclusion parameter is read only when the caller asks for it, and only for
            // members that already passed the kind check.
            return bTarget && !(pCheckExclusion && RvCommonFuncs.IsParamInstanceBuzaiUse(fi, SteelCommonConst.SharedParamValue.BUZAI_USE_EXCLUSION));
        }

        /// <summary>
        /// 連携対象の部材を取得する。選択セットがある場合は選択セットから、ない場合は図面全体から取得する
        /// </summary>
        /// <param name="pCheckColumn">柱(RC柱を含む)を対象とする場合true</param>
        /// <param name="pCheckBeamKensaku">梁(大梁・小梁)を対象とする場合true</param>
        /// <param name="pCheckKaigai">ブレースを対象とする場合true</param>
        /// <param name="bIsSearchDesignAll">柱に間柱を含める場合true</param>
        /// <param name="pCheckFamily">0:連携対象外の部材も含める 0以外:連携対象外の部材を除く</param>
        /// <returns>部材のリスト</returns>
        public List<FamilyInstance> GetExportTargetFamily(bool pCheckColumn, bool pCheckBeamKensaku, bool pCheckKaigai, bool bIsSearchDesignAll, int pCheckFamily)
        {
            List<Element> elems = new List<Element>();
            // Without a UI document the selection is treated as empty, so the whole model is used.
            ICollection<ElementId> selIds = UiDoc == null ? new List<ElementId>() : UiDoc.Selection.GetElementIds();
            if (selIds.Count > 0)
            {
                foreach (ElementId id in selIds)
                {
                    elems.Add(DbDoc.GetElement(id));
                }
            }
            else
            {
                // Both structural categories are gathered, and kind filtering happens later in
                // GetExportTargetFamilyEx.
                elems.AddRange(FetchElements(typeof(FamilyInstance), BuiltInCategory.OST_StructuralColumns));
                elems.AddRange(FetchElements(typeof(FamilyInstance), BuiltInCategory.OST_StructuralFraming));
            }
            return GetExportTargetFamily(elems, pCheckColumn, pCheckBeamKensaku, pCheckKaigai, bIsSearchDesignAll, pCheckFamily);
        }

        /// <summary>
        /// 要素のリストから連携対象の部材を取得する
        /// </summary>
        /// <param name="targetElms">要素のリスト</param>
        /// <param name="pCheckColumn">柱(RC柱を含む)を対象とする場合true</param>
        /// <param name="pCheckBeam">梁(大梁・小梁)を対象とする場合true</param>
        /// <param name="pCheckRenkeiTaisyogai">ブレースを対象とする場合true</param>
        /// <param name="pCheckAutoLevelFlag">柱に間柱を含める場合true</param>
        /// <param name="pCheckFamily">0:連携対象外の部材も含める 0以外:連携対象外の部材を除く</param>
        /// <returns>部材のリスト</returns>
        public List<FamilyInstance> GetExportTargetFamily(List<Element> targetElms, bool pCheckColumn, bool pCheckBeam, bool pCheckRenkeiTaisyogai, bool pCheckAutoLevelFlag, int pCheckFamily)
        {
            // Flags are mapped as follows: pCheckColumn gives main and RC columns, posts need both
            // it and pCheckAutoLevelFlag, pCheckBeam gives girders and beams, and
            // pCheckRenkeiTaisyogai gives braces. For example (true, false, true, false, 1) keeps
            // main and RC columns and braces, no posts, and drops excluded members.
            return GetExportTargetFamilyEx(targetElms.OfType<FamilyInstance>().ToList(), pCheckColumn, pCheckColumn && pCheckAutoLevelFlag,
                pCheckBeam, pCheckBeam, pCheckRenkeiTaisyogai, pCheckFamily != 0);
        }

        /// <summary>
        /// 部材の属性(部材用途・自動レベル)に応じてビューの表示色を一時変更する。
        /// 部材毎に、適用する属性のうち最初に該当する色(連携対象外、溶接、中間梁、自動レベル、間柱の順)を設定し、
        /// 該当しない部材や色がnullの場合は表示色を戻す
        /// </summary>
        /// <param name="view">ビュー</param>
        /// <param name="famList">部材のリスト</param>
        /// <param name="bAppMiddleBeam">中間梁(大梁)の色を適用する場合true</param>
        /// <param name="bAppPost">間柱の色を適用する場合true</param>
        /// <param name="bAppAutoLevel">自動レベルの柱の色を適用する場合true</param>
        /// <param name="bAppMiddleBeam2">中間梁(小梁)の色を適用する場合true</param>
        /// <param name="bKaigaiApp">連携対象外(柱・梁)の色を適用する場合true</param>
        /// <param name="bKaigaiApp2">連携対象外(ブレース)の色を適用する場合true</param>
        /// <param name="bAppWeld">溶接梁の色を適用する場合true</param>
        /// <param name="middleColor">中間梁(大梁)の色</param>
        /// <param name="postColor">間柱の色</param>
        /// <param name="autoLevelColor">自動レベルの柱の色</param>
        /// <param name="middleColor2">中間梁(小梁)の色</param>
        /// <param name="kaigaiColor">連携対象外(柱・梁)の色</param>
        /// <param name="kaigaiColor2">連携対象外(ブレース)の色</param>
        /// <param name="weldColor">溶接梁の色</param>
        /// <param name="sTransName">トランザクション名</param>
        public void CheckFamilyColor(View view, List<FamilyInstance> famList,
            bool bAppMiddleBeam, bool bAppPost, bool bAppAutoLevel, bool bAppMiddleBeam2, bool bKaigaiApp, bool bKaigaiApp2, bool bAppWeld,
            Color middleColor, Color postColor, Color autoLevelColor, Color middleColor2, Color kaigaiColor, Color kaigaiColor2, Color weldColor,
            string sTransName)
        {
            // The pattern is looked up once and passed to every override.
            ElementId pattern = RvCommonFuncs.GetFillPatternId(DbDoc, "");
            // All overrides go into one transaction committed once.
            using (Transaction trans = new Transaction(DbDoc, sTransName))
            {
                trans.Start();
                foreach (FamilyInstance fi in famList)
                {
                    SteelDefine.ModelType modelType = SteelDefine.Instance.GetModelType(fi);
                    // RC columns count as columns, so they can take the auto-level and post
                    // colours and never the weld colour.
                    bool bColumn = modelType == SteelDefine.ModelType.Column || modelType == SteelDefine.ModelType.RCColumn;
                    bool bBrace = modelType == SteelDefine.ModelType.Brace;
                    int nAutoLevel = 0;
                    Color color = null;
                    // Exclusion is tested first; braces use their own flag and colour. An excluded
                    // brace whose flag is off falls through to the checks below.
                    if (RvCommonFuncs.IsParamInstanceBuzaiUse(fi, SteelCommonConst.SharedParamValue.BUZAI_USE_EXCLUSION) && (bBrace ? bKaigaiApp2 : bKaigaiApp))
                    {
                        color = bBrace ? kaigaiColor2 : kaigaiColor;
                    }
                    else if (!bColumn && bAppWeld && (RvCommonFuncs.IsParamInstanceBuzaiUse(fi, SteelCommonConst.SharedParamValue.BUZAI_USE_WELD_START)
                        || RvCommonFuncs.IsParamInstanceBuzaiUse(fi, SteelCommonConst.SharedParamValue.BUZAI_USE_WELD_END)))
                    {
                        color = weldColor;
                    }
                    else if (modelType == SteelDefine.ModelType.Girder && bAppMiddleBeam && RvCommonFuncs.IsParamInstanceBuzaiUse(fi, SteelCommonConst.SharedParamValue.BUZAI_USE_MIDDLE_BEAM))
                    {
                        color = middleColor;
                    }
                    else if (modelType == SteelDefine.ModelType.Beam && bAppMiddleBeam2 && RvCommonFuncs.IsParamInstanceBuzaiUse(fi, SteelCommonConst.SharedParamValue.BUZAI_USE_MIDDLE_BEAM))
                    {
                        color = middleColor2;
                    }
                    else if (bColumn && bAppAutoLevel && SteelExtensionStorage.Instance.GetElementMainExtStorage01(ref nAutoLevel, DbDoc, fi.Id) && nAutoLevel == 1)
                    {
                        color = autoLevelColor;
                    }
                    else if (bColumn && bAppPost && new SteelColm(fi).IsPost())
                    {
                        color = postColor;
                    }
                    // Called for every member, so a member matching nothing has any earlier colour
                    // override removed.
                    RvCommonFuncs.SetFamilyColor(view, fi.Id, color, pattern);
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// 図面上の柱脚(ベースプレート・仮ベース・柱脚アセンブリの部材)を取得する
        /// </summary>
        /// <param name="targetIds">対象の要素ID(nullの場合は図面全体)</param>
        /// <param name="log">ログ(null可)</param>
        /// <param name="manager">アセンブリ管理(柱脚アセンブリのプレフィックス)</param>
        /// <param name="baseList">[out]柱脚の要素 → 既製品柱脚の定義(既製品でない場合null)</param>
        /// <param name="readyMadeIds">[in/out]既製品柱脚の要素ID(nullの場合は取得しない)</param>
        public void GetBaseElement(ICollection<ElementId> targetIds, RvLogOut log, SteelAssemblyManager manager,
            out Dictionary<Element, RvSteel.RvSteelReadyMade> baseList, ref HashSet<ElementId> readyMadeIds)
        {
            // Every value added below is null.
            baseList = new Dictionary<Element, RvSteel.RvSteelReadyMade>();
            // A null id list means the whole document; ids that no longer resolve to an element
            // are skipped.
            IEnumerable<Element> elems = targetIds == null
                ? new FilteredElementCollector(DbDoc).WhereElementIsNotElementType().ToElements()
                : (IEnumerable<Element>)targetIds.Select(id => DbDoc.GetElement(id)).Where(e => e != null).ToList();
            foreach (Element elem in elems)
            {
                bool bBase = false;
                FamilyInstance fi = elem as FamilyInstance;
                if (fi != null && fi.Symbol != null)
                {
                    // A member is a base when its mapped family kind is one of the five base plate
                    // kinds.
                    SteelDefine.FamilyDefine def = SteelDefine.Instance.GetFamilyDefine(fi);
                    bBase = def != null && (def.FamilyKind == SteelDefine.FamilyKind.BasePlate || def.FamilyKind == SteelDefine.FamilyKind.BasePlateCut
                        || def.FamilyKind == SteelDefine.FamilyKind.BasePlateCut2 || def.FamilyKind == SteelDefine.FamilyKind.BasePlateCutAng
                        || def.FamilyKind == SteelDefine.FamilyKind.BasePlateCutAng2);
                }
                string sGroupType;
                string sPartsType;
                int nCreatePosition;
                int nCreateFlag;
                // Detail storage is read only for elements not already found; the group must be
                // the temporary base name, or the manager's base plate prefix when it is given and
                // not empty.
                if (!bBase && SteelCommonFuncs.GetDetailStorage(DbDoc, elem.Id, out sGroupType, out sPartsType, out nCreatePosition, out nCreateFlag))
                {
                    bBase = sGroupType == SteelAssemblyManager.UndefinedAssemblyName.sTempBase
                        || (manager != null && !string.IsNullOrEmpty(manager.PrefixBPL) && sGroupType == manager.PrefixBPL);
                }
                if (bBase)
                {
                    // The indexer keeps each element once even if it met both tests.
                    baseList[elem] = null;
                }
            }
            if (log != null)
            {
                log.Trace(RvLogOut.logOutLevel.Log, 0, "柱脚の要素:{0}", baseList.Count);
            }
        }

        /// <summary>
        /// 柱の下端・上端に柱脚があるか判定する。柱脚の範囲(BoundingBox、形状がない場合は配置点)に柱端のベース配置位置が含まれる場合、柱脚ありとする
        /// </summary>
        /// <param name="baseList">柱脚の要素(GetBaseElementで取得)</param>
        /// <param name="steelColm">柱</param>
        /// <param name="lowerBase">[out]下端の柱脚(ない場合null)</param>
        /// <param name="upperBase">[out]上端の柱脚(ない場合null)</param>
        public void IsOnBase(Dictionary<Element, RvSteel.RvSteelReadyMade> baseList, SteelColm steelColm, out Element lowerBase, out Element upperBase)
        {
            Element[] bases = new Element[2];
            // Index 0 is the lower end and 1 the upper end, matching the out parameters.
            for (int i = 0; i < 2; i++)
            {
                Transform colmMat;
                Face face;
                XYZ pos;
                // If the end position cannot be found, that end stays null.
                if (SteelColmBase.GetBasePosFace(steelColm, i, out colmMat, out face, out pos) < 0 || pos == null)
                {
                    continue;
                }
                // 1 mm tolerance converted to feet, about 0.00328, added on every side of each
                // base's box.
                double dAlw = RvGeom.RvGeomFuncs.MmToFeet(1.0);
                foreach (Element elem in baseList.Keys)
                {
                    // 形状がない柱脚は配置点で判定する
                    BoundingBoxXYZ box = elem.get_BoundingBox(null);
                    LocationPoint loc = elem.Location as LocationPoint;
                    // Without a bounding box the location point serves as a zero-size box;
                    // elements with neither are skipped.
                    XYZ min = box != null ? box.Min : (loc != null ? loc.Point : null);
                    XYZ max = box != null ? box.Max : min;
                    if (min == null)
                    {
                        continue;
                    }
                    // Inclusive test on all three axes; the first base in dictionary order that
                    // contains the point wins.
                    if (pos.X >= min.X - dAlw && pos.X <= max.X + dAlw && pos.Y >= min.Y - dAlw && pos.Y <= max.Y + dAlw
                        && pos.Z >= min.Z - dAlw && pos.Z <= max.Z + dAlw)
                    {
                        bases[i] = elem;
                        break;
                    }
                }
            }
            lowerBase = bases[0];
            upperBase = bases[1];
        }

        /// <summary>
        /// どの要素からも使われていないDirectShapeTypeを削除する
        /// </summary>
        /// <param name="sTransName">トランザクション名</param>
        /// <returns>削除した数、例外が発生した場合-1</returns>
        public int DeleteUnusedDirectShapeType(string sTransName)
        {
            // Type ids used by any instance; DirectShapeTypes in this set are kept.
            HashSet<ElementId> usedIds = new HashSet<ElementId>();
            foreach (Element elem in new FilteredElementCollector(DbDoc).WhereElementIsNotElementType().ToElements())
            {
                usedIds.Add(elem.GetTypeId());
            }
            List<ElementId> unusedIds = new List<ElementId>();
            // Any DirectShapeType not used by an instance is marked for deletion.
            foreach (Element type in new FilteredElementCollector(DbDoc).OfClass(typeof(DirectShapeType)).ToElements())
            {
                if (!usedIds.Contains(type.Id))
                {
                    unusedIds.Add(type.Id);
                }
            }
            // Returns 0 without opening a transaction when nothing is unused.
            if (unusedIds.Count <= 0)
            {
                return 0;
            }
            using (Transaction trans = new Transaction(DbDoc, sTransName))
            {
                try
                {
                    trans.Start();
                    DbDoc.Delete(unusedIds);
                    trans.Commit();
                }
                catch (Exception)
                {
                    // Any exception rolls the whole deletion back and returns -1.
                    trans.RollBack();
                    return -1;
                }
            }
            // The number of types sent for deletion.
            return unusedIds.Count;
        }
    }
}
