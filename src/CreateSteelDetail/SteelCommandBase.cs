using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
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
    public class SteelCommandBase : RvCommandBase
    {
        /// <summary>
        /// すけるTON連携の設定ファイル(SfxEnviroment.ini)のSettingセクション
        /// </summary>
        public class SettingInfo
        {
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
        /// ライセンスコード入力ツール(すけるTONのtoolフォルダ)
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

        private RvSteel.RvSteelSymbolManager m_symbolMgr = null;

        /// <summary>
        /// ファミリシンボル管理(ログは共有のログに出力する)
        /// </summary>
        public RvSteel.RvSteelSymbolManager SymbolMgr
        {
            get
            {
                if (m_symbolMgr == null)
                {
                    m_symbolMgr = new RvSteel.RvSteelSymbolManager(DbDoc, SteelLogOut.Instance);
                }
                return m_symbolMgr;
            }
        }

        /// <summary>
        /// ファミリがドキュメントにあるかを確認し、ないファミリは設定のファミリ格納フォルダから読み込めるようにする
        /// </summary>
        /// <param name="famNameList">ファミリ名のリスト</param>
        /// <returns>0:正常 -1:ファミリ格納フォルダを検索できない</returns>
        public int CheckExistFamily(List<string> famNameList)
        {
            return SymbolMgr.CheckExistFamily(SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.FAMILY_PATH), famNameList);
        }

        /// <summary>
        /// 共有のログを開く(基準のファイルと同じフォルダ)
        /// </summary>
        /// <param name="sBasePath">基準のファイル(連携データ等)</param>
        /// <param name="code">コマンド</param>
        /// <param name="mode">実行モード</param>
        /// <returns>開けた場合true</returns>
        public bool LogOpen(string sBasePath, SteelSystemCommon.CommandCode code, SteelSystemCommon.ExecuteMode mode)
        {
            string sLogFile = SystemCommon.GetLogFile(sBasePath, code, mode);
            return SteelLogOut.Instance.LogOpen(sLogFile, RvLogOut.logOutLevel.Log, true);
        }

        /// <summary>
        /// 共有のログをプロジェクトと同じフォルダに開く
        /// </summary>
        public bool LogOpen(SteelSystemCommon.CommandCode code, SteelSystemCommon.ExecuteMode mode)
        {
            return LogOpen(DbDoc.PathName, code, mode);
        }

        /// <summary>
        /// 共有のログを閉じる
        /// </summary>
        /// <param name="bClose">ファイルを閉じる場合true。falseの場合は続く処理が同じログに出力する</param>
        /// <param name="bEndTime">処理時間を出力する場合true</param>
        public void LogClose(bool bClose, bool bEndTime)
        {
            RvLogOut log = SteelLogOut.Instance;
            if (bEndTime)
            {
                log.Trace(RvLogOut.logOutLevel.Log, 0, string.Format("処理時間：{0} ﾐﾘ秒", log.GetElapsedMilliseconds()));
            }
            log.LogFlush();
            if (bClose)
            {
                log.LogClose();
            }
        }

        /// <summary>
        /// 共有のログに出力する
        /// </summary>
        /// <param name="bError">エラーの場合true</param>
        /// <param name="sHeader">見出し</param>
        /// <param name="sFormat">書式(引数がない場合はそのまま出力する)</param>
        /// <param name="args">引数</param>
        public static void LogTrace(bool bError, string sHeader, string sFormat, params object[] args)
        {
            LogOutput(RvLogOut.logOutLevel.Log, bError, sHeader, sFormat, args);
        }

        /// <summary>
        /// 共有のログに出力する(見出しなし)
        /// </summary>
        public static void LogTrace(bool bError, string sMsg)
        {
            LogOutput(RvLogOut.logOutLevel.Log, bError, string.Empty, sMsg);
        }

        /// <summary>
        /// 共有のログにデバッグ情報を出力する(ログのレベルがDebugの場合のみ)
        /// </summary>
        public static void LogTraceDebug(string sHeader, string sFormat, params object[] args)
        {
            LogOutput(RvLogOut.logOutLevel.Debug, false, sHeader, sFormat, args);
        }

        /// <summary>
        /// 共有のログに日時と使用メモリを付けて出力する
        /// </summary>
        /// <returns>出力した場合true(ログが開いていない場合false)</returns>
        public bool LogTraceDateAndMemory(bool bError, string sMsg)
        {
            return LogTraceDateAndMemory(bError, string.Empty, sMsg);
        }

        /// <summary>
        /// 共有のログに日時と使用メモリを付けて出力する
        /// </summary>
        /// <returns>出力した場合true(ログが開いていない場合false)</returns>
        public bool LogTraceDateAndMemory(bool bError, string sHeader, string sFormat, params object[] args)
        {
            string sMsg = (args != null && args.Length > 0) ? string.Format(sFormat, args) : sFormat;
            return LogOutput(RvLogOut.logOutLevel.Log, bError, sHeader, "{0} [{1:yyyy/MM/dd HH:mm:ss} {2:N0}KB]",
                sMsg, DateTime.Now, GC.GetTotalMemory(false) / 1024);
        }

        private static bool LogOutput(RvLogOut.logOutLevel level, bool bError, string sHeader, string sFormat, params object[] args)
        {
            RvLogOut log = SteelLogOut.Instance;
            if (!log.IsOpen())
            {
                return false;
            }
            string sMsg = (args != null && args.Length > 0) ? string.Format(sFormat, args) : sFormat;
            string sPre = log.GetPreStr(bError ? RvLogOut.logInfoLevel.Error : RvLogOut.logInfoLevel.Info, sHeader ?? string.Empty);
            log.Trace(level, 0, sPre + sMsg);
            return true;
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
            Result res = base.Execute(cmdData, ref msg, elems);
            if (res != Result.Succeeded)
            {
                return res;
            }

            if (m_bCheckHASP)
            {
                // LoginNetHASPはすけるTONのフォルダやフィーチャIDがない場合、ログインせずに0を返す。
                // ログインに成功した場合のみHLタイプが2になるため、両方を確認する
                if (m_App.LoginNetHASP(true) != 0)
                {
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

            SystemCommon.LoadXml(AssemblyPath);
            if (DbDoc != null)
            {
                SystemCommon.LoadProjectXml(DbDoc.PathName);
            }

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
            msg = string.Format("コマンド[{0}]の処理がありません。", GetType().Name);
            return Result.Failed;
        }

        /// <summary>
        /// 選択セットを解除する
        /// </summary>
        /// <param name="bRefresh">アクティブビューを再表示する場合true</param>
        public void ClearSelectedElementIds(bool bRefresh)
        {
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
            if (view == null || view.IsTemplate)
            {
                RvMessageBox.Error("詳細部材を取得できないビューです。", owner);
                return -1;
            }

            // ビューに表示できる要素(モデル要素とこのビューの注釈)を集める
            List<Element> viewElems = new List<Element>();
            foreach (Element elem in new FilteredElementCollector(DbDoc).WhereElementIsNotElementType())
            {
                if (!elem.CanBeHidden(view))
                {
                    continue;
                }
                // 再表示は非表示の要素、非表示は表示中の要素が対象
                if (elem.IsHidden(view) != onlyNoDetailElement)
                {
                    continue;
                }
                viewElems.Add(elem);
            }

            if (threadBar != null)
            {
                threadBar.SetRange(0, viewElems.Count);
            }

            // アセンブリの構成要素はアセンブリ側で扱う
            HashSet<ElementId> memberIds = new HashSet<ElementId>();
            foreach (Element elem in viewElems)
            {
                AssemblyInstance asmbInst = elem as AssemblyInstance;
                if (asmbInst != null)
                {
                    memberIds.UnionWith(asmbInst.GetMemberIds());
                }
            }

            int nAssembly = 0;
            int nElement = 0;
            int nPos = 0;
            foreach (Element elem in viewElems)
            {
                if (threadBar != null)
                {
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

                if (elem is AssemblyInstance)
                {
                    assemblyIds.Add(elem.Id);
                    nAssembly++;
                    continue;
                }
                if (memberIds.Contains(elem.Id))
                {
                    continue;
                }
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
        /// すけるTONのマスターの選択(確認)を実行し、選択されたマスター名称をドキュメントに保存する
        /// </summary>
        /// <param name="bSet">マスターを選択する場合true、現在のマスターを確認する場合false</param>
        /// <param name="sMasterName">[out]マスター名称</param>
        /// <returns>処理結果(すけるTONがキャンセル・エラー終了した場合Cancelled)</returns>
        public Result SkeltonMasterExec(bool bSet, out string sMasterName)
        {
            sMasterName = string.Empty;
            string sSfxHome;
            if (SteelCommonFuncs.GetSfxPath(out sSfxHome, null, true) < 0)
            {
                return Result.Failed;
            }

            SteelCreateDataStorage.CommonData01 data = new SteelCreateDataStorage.CommonData01();
            SteelCreateDataStorage.Instance.GetCommonData01(ref data, DbDoc);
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
            settingInfo.CmdArg8 = bSet ? SteelCommonConst.CadToKey.AUTO_FLG_MASSET : SteelCommonConst.CadToKey.AUTO_FLG_MASCHK;
            settingInfo.CmdArg9 = sCurrent;
            RvIniFile.Write<SettingInfo>(Properties.Resources.INI_SFX_SEC_SETTING, settingInfo, sIniFile);

            string sExePath;
            string sToolPath;
            string sArg = string.Format("{0} {1} \"{2}\"", SteelCommonConst.CadToKey.CMD_COMMON_ARG_NOBOOT, settingInfo.CmdArg8, sIniFile);
            ProcessStartInfo processInfo = m_App.GetSkeltonProsess(sSfxHome, sArg, out sExePath, out sToolPath);
            try
            {
                using (Process process = Process.Start(processInfo))
                {
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        return Result.Cancelled;
                    }
                }
            }
            catch (SystemException ex)
            {
                RvMessageBox.Error(string.Format("すけるTONを起動できませんでした。\n{0}\n{1}", sExePath, ex.Message), null);
                return Result.Failed;
            }

            // すけるTONが設定ファイルに書き戻したマスター名称を保存する
            SettingInfo result = RvIniFile.Read<SettingInfo>(Properties.Resources.INI_SFX_SEC_SETTING, sIniFile);
            if (string.IsNullOrEmpty(result.CmdArg9))
            {
                RvMessageBox.Error("すけるTONからマスター名称が返されませんでした。", null);
                return Result.Failed;
            }
            data.sSkeletonNameAry[0] = result.CmdArg9;
            data.isSkeletonCreate = true;
            if (!SteelCreateDataStorage.Instance.SetCommonData01(data, DbDoc, null, RvCommonFuncs.RbnBtnSkeMasterText))
            {
                RvMessageBox.Error("マスター名称をプロジェクトに保存できませんでした。", null);
                return Result.Failed;
            }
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
            processInfo.EnvironmentVariables["SFX_HOME"] = sSfxHome;
            try
            {
                using (Process process = Process.Start(processInfo))
                {
                    sMsg = process.StandardOutput.ReadToEnd().Trim();
                    process.WaitForExit();
                    return process.ExitCode;
                }
            }
            catch (SystemException ex)
            {
                sMsg = string.Format("ライセンスコード入力ツールを起動できませんでした。\n{0}\n{1}", processInfo.FileName, ex.Message);
                return -1;
            }
        }
    }
}
