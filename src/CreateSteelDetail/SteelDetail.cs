/*
 * Generates steel details as a round trip through files. After a save check and a master setup
 * step, members are exported to an exchange file. An external detail program is then launched
 * through an ini settings file and waited for. Its output file is imported, either as families or
 * as DirectShape depending on a system parameter. PreMain is shared by callers that fill
 * SelectElemList, ImportProcessMode and m_pzAlw beforehand, while ExecuteMain clears the selection
 * to process all members. Each stage shows its own message and returns Failed or Cancelled, which
 * stops the remaining stages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RvCommon;
using CreateSteelDetail.Properties;

namespace CreateSteelDetail
{
    /// <summary>
    /// 鉄骨詳細 全部材自動生成。
    /// 部材を連携ファイルにエクスポートし、詳細プログラムで詳細を作成して、その結果をインポートする
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public partial class SteelDetail : SteelCommandBase
    {
        /// <summary>
        /// パネルゾーン(仕口)の許容範囲(仕口の単体作成で使用)
        /// </summary>
        public PzAlw m_pzAlw;

        /// <summary>
        /// 単体作成の対象に選択された部材(全部材の場合は空)
        /// </summary>
        public List<ElementId> SelectElemList { get; } = new List<ElementId>();

        /// <summary>
        /// 取り込みの処理モード
        /// </summary>
        internal SteelImport.enProcessMode ImportProcessMode { get; set; } = SteelImport.enProcessMode.Normal;

        /// <summary>
        /// メイン処理(全部材)
        /// </summary>
        /// <param name="commandData">外部コマンドデータ</param>
        /// <param name="message">成功/失敗メッセージ</param>
        /// <param name="elements">配置した要素</param>
        /// <returns>処理結果</returns>
        public override Result ExecuteMain(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // プロジェクトの保存チェック
            if (!SteelCommonFuncs.IsProjectSave(DbDoc, true)) return Result.Failed;

            string masterInfo;
            // Any result other than Succeeded from the master step is returned unchanged, so
            // detail generation does not start.
            Result ret = SkeltonMasterExec(false, out masterInfo);
            if (ret != Result.Succeeded)
            {
                return ret;
            }

            // An empty selection means all members, so entries left from an earlier
            // single-creation run must not carry over.
            SelectElemList.Clear();
            // The mode chosen here also decides the flag given to the detail program and the
            // completion message shown at the end.
            ImportProcessMode = SteelDetailOption.Instance.ModelOnly ? SteelImport.enProcessMode.Model : SteelImport.enProcessMode.Normal;
            return PreMain(commandData, ref message, elements);
        }

        /// <summary>
        /// 詳細生成の処理:エクスポート、詳細プログラムの実行、インポート
        /// </summary>
        /// <param name="commandData">外部コマンドデータ</param>
        /// <param name="message">成功/失敗メッセージ</param>
        /// <param name="elements">配置した要素</param>
        /// <returns>処理結果</returns>
        public Result PreMain(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The export file is the detail program's input and the import file is its output,
            // both placed by project.
            string sExportFile = GetProjectPath(SteelCommonConst.System.EXPORT, SteelCommonConst.System.EXT);
            string sImportFile = GetProjectPath(SteelCommonConst.System.IMPORT, SteelCommonConst.System.EXT);

            // エクスポート(通り芯・レベルの丸めは設定から、その他はオプションから)
            double dAlw;
            // A setting value overrides the stored option only when it parses as a number;
            // otherwise the option keeps its previous value.
            if (double.TryParse(SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.TOURI_MARUME_ALW), out dAlw))
            {
                SteelDetailOption.Instance.GridAlw = dAlw;
            }
            if (double.TryParse(SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.KAI_MARUME_ALW), out dAlw))
            {
                SteelDetailOption.Instance.LevelAlw = dAlw;
            }
            SteelDetailOption option = SteelDetailOption.Instance;
            SteelExport export = new SteelExport();
            export.ExecuteInitial(commandData, ref message, elements);
            export.OptionAutoBracePos = option.AutoBracePos;
            export.OptionLevelPriority = option.LevelPriority;
            export.OptionGirderUseLevelAlw = option.GirderUseLevelAlw;
            export.OptionAutoMidBeam = option.AutoMidBeam;
            export.OptionCreateDumGrid = option.CreateDumGrid;
            export.OptionCreateBraceGrid = option.CreateBraceGrid;
            export.OptionCreateDumLevel = option.CreateDumLevel;
            export.OptionJudgeBeamMiddle = option.JudgeBeamMiddle;
            export.OptionExclusionBuzai = option.ExclustionBuzai;
            export.ImportProcessMode = ImportProcessMode;
            // The exporter and importer each get a copy, so nothing they do to their lists changes
            // SelectElemList.
            export.SelectElemList = new List<ElementId>(SelectElemList);
            export.m_pzAlw = m_pzAlw;
            SteelExport.ErrorCode expRet = export.Process_DoWork(sExportFile, SteelSystemCommon.ExecuteMode.Detail);
            // Cancel shows an info message and returns Cancelled; a LogOpen failure and all other
            // failures show different errors and return Failed.
            if (expRet != SteelExport.ErrorCode.Success)
            {
                if (expRet == SteelExport.ErrorCode.Cancel)
                {
                    RvMessageBox.Info(Resources.DETAIL_EXPORT_CANCEL);
                    return Result.Cancelled;
                }
                RvMessageBox.Error(expRet == SteelExport.ErrorCode.LogOpen ? Resources.DETAIL_ERR3 : Resources.DETAIL_EXPORT_ERR1);
                return Result.Failed;
            }

            // 詳細プログラムで詳細を作成する
            string sFlag = SteelCommonConst.CadToKey.AUTO_FLG_NORMAL;
            // Priority: single base creation, then single panel zone creation, then the
            // application's auto mode, then normal. For example, Normal mode with m_bAuto set
            // sends the auto flag.
            if (ImportProcessMode == SteelImport.enProcessMode.SingleCreateBase)
            {
                sFlag = SteelCommonConst.CadToKey.AUTO_FLG_BASE;
            }
            else if (ImportProcessMode == SteelImport.enProcessMode.SingleCreatePanelZone)
            {
                sFlag = SteelCommonConst.CadToKey.AUTO_FLG_PZ;
            }
            else if (m_App.m_bAuto)
            {
                sFlag = SteelCommonConst.CadToKey.AUTO_FLG_AUTO;
            }
            // Removing the old output means the existence check after the run passes only if the
            // detail program wrote a new file.
            if (File.Exists(sImportFile))
            {
                File.Delete(sImportFile);
            }
            Result sfxRet = SfxDetailExec(sExportFile, sImportFile, sFlag);
            if (sfxRet != Result.Succeeded)
            {
                return sfxRet;
            }
            // The detail program can exit with code 0 and still produce no output file.
            if (!File.Exists(sImportFile))
            {
                RvMessageBox.Error(Resources.DETAIL_ERR2);
                return Result.Failed;
            }

            // インポート(詳細部材の作成方法 0:ファミリ 0以外:DirectShape)
            SteelImport import;
            // A parameter value of 0 selects family placement; any other number selects the
            // DirectShape importer.
            if (int.Parse(SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.DETAIL_CREATE_TYPE)) == 0)
            {
                import = new SteelImport(ImportProcessMode, false);
            }
            else
            {
                import = new SteelImportDS(ImportProcessMode, true);
            }
            import.ExecuteInitial(commandData, ref message, elements);
            import.SelectElemList = new List<ElementId>(SelectElemList);
            import.TargetElemList = new List<ElementId>(export.TargetElemList ?? new List<ElementId>());
            import.ArrangePanelZoneAlw = m_pzAlw;
            SteelImport.ErrorCode impRet;
            try
            {
                // An exception thrown during import is shown together with its message, and the
                // command fails rather than propagating it.
                impRet = import.Process_DoWork(sImportFile, false, SteelSystemCommon.ExecuteMode.Detail);
            }
            catch (Exception ex)
            {
                RvMessageBox.Error(Resources.DETAIL_ERR4 + "\n" + ex.Message);
                return Result.Failed;
            }
            if (impRet != SteelImport.ErrorCode.Success)
            {
                // Only Cancel returns early, as Cancelled; every other code shows its message and
                // then falls through to Failed.
                switch (impRet)
                {
                case SteelImport.ErrorCode.Cancel:
                    RvMessageBox.Info(Resources.DETAIL_IMPORT_CANCEL);
                    return Result.Cancelled;
                case SteelImport.ErrorCode.LogOpen:
                    RvMessageBox.Error(Resources.DETAIL_IMPORT_ERR2);
                    break;
                case SteelImport.ErrorCode.GetMaterialInfo:
                    RvMessageBox.Error(Resources.DETAIL_IMPORT_ERR3);
                    break;
                default:
                    RvMessageBox.Error(Resources.DETAIL_IMPORT_ERR1);
                    break;
                }
                return Result.Failed;
            }

            ZoomToFit();
            // The completion message depends on the mode: base, panel zone, or full detail.
            if (ImportProcessMode == SteelImport.enProcessMode.SingleCreateBase)
            {
                RvMessageBox.Info(Resources.BASE_ARRANGE_END_MSG);
            }
            else if (ImportProcessMode == SteelImport.enProcessMode.SingleCreatePanelZone)
            {
                RvMessageBox.Info(Resources.SHIGUCHI_ARRANGE_END_MSG);
            }
            else
            {
                RvMessageBox.Info(Resources.DETAIL_END_MSG);
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// 詳細プログラムの設定ファイルを書き、詳細の作成を実行して終了を待つ
        /// </summary>
        /// <param name="sExportFile">詳細プログラムに渡す連携ファイル</param>
        /// <param name="sImportFile">詳細プログラムが作成する連携ファイル</param>
        /// <param name="sFlag">処理フラグ(AUTO_FLG_*)</param>
        /// <returns>処理結果</returns>
        private Result SfxDetailExec(string sExportFile, string sImportFile, string sFlag)
        {
            // The working folder is per machine under the detail program's home, and is created if
            // it does not exist.
            string sWkinp = Path.Combine(SfxHomePath, SteelCommonConst.CadToKey.CAD_WKINP, Environment.MachineName);
            Directory.CreateDirectory(sWkinp);
            string sIniFile = Path.Combine(sWkinp, Resources.INI_SFX_MANAGER);
            // The settings section is initialized before the fields are written into the same ini
            // file.
            RvIniFile.InitSection<SettingInfo>(Resources.INI_SFX_SEC_SETTING, sIniFile);

            SteelCreateDataStorage.CommonData01 data = new SteelCreateDataStorage.CommonData01();
            SteelCreateDataStorage.Instance.GetCommonData01(ref data, DbDoc);
            // The first skeleton name is used as the master; a null or empty name falls back to
            // the default.
            string sMasterName = data.sSkeletonNameAry[0];
            if (string.IsNullOrEmpty(sMasterName))
            {
                sMasterName = SteelCommonConst.CadToKey.MASTER_DEFAULT;
            }

            SettingInfo settingInfo = new SettingInfo();
            settingInfo.CmdArg1 = sExportFile;
            settingInfo.CmdArg2 = sImportFile;
            settingInfo.CmdArg3 = SteelCommonConst.CadToKey.CMD_COMMON_NON;
            settingInfo.CmdArg4 = SteelCommonConst.CadToKey.CMD_COMMON_NON;
            settingInfo.CmdArg5 = SystemCommon.GetLogFile(DbDoc.PathName, SteelSystemCommon.CommandCode.MasterSet, SteelSystemCommon.ExecuteMode.Detail);
            // Only the last decimal digit of the log level is passed, so a value of 23 becomes
            // "3".
            settingInfo.CmdArg6 = (int.Parse(SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.LOG_LEVEL)) % 10).ToString();
            settingInfo.CmdArg7 = sIniFile;
            settingInfo.CmdArg8 = sFlag;
            settingInfo.CmdArg9 = sMasterName;
            RvIniFile.Write<SettingInfo>(Resources.INI_SFX_SEC_SETTING, settingInfo, sIniFile);

            string sCreateFile;
            string sReadFile;
            string sExeFile;
            // The launch information is rebuilt by reading back the ini file just written, so the
            // create and read paths match the export and import files.
            ProcessStartInfo processInfo = GetSkeltonProsess(sIniFile, out sCreateFile, out sReadFile, out sExeFile);
            using (RvTreadProgressBar prg = new RvTreadProgressBar())
            {
                // A dummy sub-progress keeps the bar moving while the external process runs,
                // because no real progress is reported.
                prg.SetInfo("鉄骨詳細", Resources.SFX_IMPORT_MASINFO, 0, 100, 0, false);
                prg.Show(RvCommonFuncs.GetRevitWindowHandle());
                prg.StartDummySubProgress();
                try
                {
                    using (Process process = Process.Start(processInfo))
                    {
                        // This blocks until the detail program exits; a nonzero exit code is shown
                        // in the error text and the command fails.
                        process.WaitForExit();
                        if (process.ExitCode != 0)
                        {
                            RvMessageBox.Error(Resources.DETAIL_SFX_ERR2 + string.Format("(終了コード:{0})", process.ExitCode));
                            return Result.Failed;
                        }
                    }
                }
                catch (SystemException ex)
                {
                    RvMessageBox.Error(Resources.DETAIL_SFX_ERR1 + "\n" + sExeFile + "\n" + ex.Message);
                    return Result.Failed;
                }
                prg.Message = Resources.COM_REGENERATE_MSG;
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// 詳細プログラムを設定ファイルの処理フラグで起動するための ProcessStartInfo 取得
        /// </summary>
        /// <param name="sIniFile">詳細プログラムの設定ファイル</param>
        /// <param name="sCreateId">[out]詳細プログラムに渡す連携ファイル(設定ファイルの引数1)</param>
        /// <param name="sReadId">[out]詳細プログラムが作成する連携ファイル(設定ファイルの引数2)</param>
        /// <param name="sExeFile">[out]起動する詳細プログラムのフルパス</param>
        /// <returns>詳細プログラムを起動するための ProcessStartInfo</returns>
        public ProcessStartInfo GetSkeltonProsess(string sIniFile, out string sCreateId, out string sReadId, out string sExeFile)
        {
            SettingInfo settingInfo = RvIniFile.Read<SettingInfo>(Resources.INI_SFX_SEC_SETTING, sIniFile);
            sCreateId = settingInfo.CmdArg1;
            sReadId = settingInfo.CmdArg2;
            // The ini path is quoted so that a folder containing spaces stays a single argument.
            // It follows the no-boot key and the processing flag taken from argument 8.
            string sArg = string.Format("{0} {1} \"{2}\"", SteelCommonConst.CadToKey.CMD_COMMON_ARG_NOBOOT, settingInfo.CmdArg8, sIniFile);
            string sToolPath;
            return m_App.GetSkeltonProsess(SfxHomePath, sArg, out sExeFile, out sToolPath);
        }
    }
}
