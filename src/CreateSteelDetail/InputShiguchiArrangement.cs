/*
 * Creates panel zones for picked main columns. After the save check and SkeltonMasterExec succeed,
 * it loads the three m_pzAlw values (dUpper, dLower, dHorizontal) from stored parameters and lets
 * the user edit them in InputShiguchiArrangementDlg. It writes the confirmed values back, collects
 * the picked column ids into SelectElemList and sets ImportProcessMode before calling
 * base.PreMain. ComChk is separate: it writes a settings file under a per-machine work folder,
 * starts the process built by GetSkeltonProsess, waits for it and turns its exit status into a
 * Result.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Windows;

using RvCommon;

namespace CreateSteelDetail
{
    using CreateSteelDetail.Properties;
    using RvSteel;
    using System;

    /// <summary>
    /// 仕口のモード切替で単体作成を行う
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class InputShiguchiArrangement : SteelDetail
    {
        /// <summary>
        /// メイン処理
        /// </summary>
        /// <param name="commandData">外部コマンドデータ</param>
        /// <param name="message">成功/失敗メッセージ</param>
        /// <param name="elements">配置した要素</param>
        /// <returns>処理結果</returns>
        public override Result ExecuteMain(ExternalCommandData commandData,
            ref string message,
            ElementSet elements)
        {
            // プロジェクトの保存チェック
            if (!SteelCommonFuncs.IsProjectSave(DbDoc, true)) return Result.Failed;

            // 生成前の製品図作成
            string masterInfo;
            var ret = SkeltonMasterExec(false, out masterInfo);
            if (ret != Result.Succeeded) {
                return ret;
            }
            // パネルゾーンの調整値を取得しておく。
            m_pzAlw = new PzAlw();

            // These are fallbacks; each is kept when the matching stored parameter does not parse
            // as a number, e.g. a stored text of "abc" leaves dUpper at 500.0.
            m_pzAlw.dUpper = 500.0;
            m_pzAlw.dLower = 500.0;
            m_pzAlw.dHorizontal = 500.0;
            double dAlw;
            // 上
            if (double.TryParse(SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.PZ_UPPER_ALW), out dAlw)) {
                m_pzAlw.dUpper = dAlw;
            }
            // 下
            if (double.TryParse(SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.PZ_LOWER_ALW), out dAlw)) {
                m_pzAlw.dLower = dAlw;
            }
            // 水平
            if (double.TryParse(SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.PZ_HORIZONTAL_ALW), out dAlw)) {
                m_pzAlw.dHorizontal = dAlw;
            }

            //入力ウィンドウを表示して入力を促し、取得する。
            InputShiguchiArrangementDlg dlg = new InputShiguchiArrangementDlg(this.m_pzAlw, this );
            // ShowDialog blocks until the dialog closes; anything but Result_OK ends the command
            // as Cancelled before any parameter is written.
            dlg.ShowDialog();
            if (dlg.ResultStatus != InputShiguchiArrangementDlg.ResultStatusValue.Result_OK) {
                return Result.Cancelled;
            }
            // The dialog was given this m_pzAlw, and the edited values are read back from its own
            // field, so the saves below store what the user confirmed.
            m_pzAlw = dlg.m_pzAlw;
            {
                // 共通パラメータ設定、保存 ※工程により編集可能なのでダイアログ表示時に書き込みと読込用共通パラメータ設定の処理を行う。
                SteelSystemCommon.Instance.SaveParam<double>(AssemblyPath, SteelSystemCommon.ParamKey.PZ_UPPER_ALW, SteelSystemCommon.SectionName.ExportSpec, this.m_pzAlw.dUpper);
                SteelSystemCommon.Instance.SaveParam<double>(AssemblyPath, SteelSystemCommon.ParamKey.PZ_LOWER_ALW, SteelSystemCommon.SectionName.ExportSpec, this.m_pzAlw.dLower);
                SteelSystemCommon.Instance.SaveParam<double>(AssemblyPath, SteelSystemCommon.ParamKey.PZ_HORIZONTAL_ALW, SteelSystemCommon.SectionName.ExportSpec, this.m_pzAlw.dHorizontal);
            }

            // 選択要素を取得
            List<FamilyInstance> selElemList = new List<FamilyInstance>();
            // A return of 0 ends as Succeeded and a negative one as Failed; the parameters saved
            // above stay saved either way.
            int selRet = SelectPickBuzai(ref selElemList, ObjectType.Element, "個別仕口配置を行う本柱を選択してください。"
                                                , true, false, false, false, false);
            if (selRet == 0) {
                RvMessageBox.Info("本柱が選択されていません。処理を終了します。");
                return Result.Succeeded;
            } else if (selRet < 0) {
                RvMessageBox.Info("処理を中止します。");
                return Result.Failed;
            }

            //生成対象の要素Idリストを作る
            SelectElemList.Clear();
            foreach (var elem in selElemList) {
                SelectElemList.Add(elem.Id);
            }

            //現在のモードを記録する。
            ImportProcessMode = SteelImport.enProcessMode.SingleCreatePanelZone;
            // ImportProcessMode and the refilled SelectElemList are both in place before
            // base.PreMain runs.
            return base.PreMain(commandData, ref message, elements);
        }


        /// <summary>
        /// Returns Succeeded on exit code 0, Cancelled on any other exit code, and Failed if
        /// starting or waiting for the process throws a SystemException.
        /// </summary>
        public Result ComChk() {

            string compareFile = Path.Combine(SfxHomePath, SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.DETAIL_CMD_FILE));

            // The work folder is SfxHomePath/CAD_WKINP/<machine name>, and it is created if
            // missing so the settings file can be written into it.
            string CAD_WKinp = Path.Combine (SfxHomePath, SteelCommonConst.CadToKey.CAD_WKINP, System.Environment.MachineName);
            if (Directory.Exists(CAD_WKinp) == false) {
                Directory.CreateDirectory (CAD_WKinp);
            }

            string CsvFile = Path.Combine (CAD_WKinp, Resources.INI_SFX_MANAGER);
            // The section is initialised before Write fills it with the nine CmdArg values;
            // GetSkeltonProsess is then given the same file path, and CmdArg7 also points back at
            // it.
            RvIniFile.InitSection<SettingInfo>(Resources.INI_SFX_SEC_SETTING, CsvFile);

            string wLogFile = SteelSystemCommon.Instance.GetLogFile(DbDoc.PathName, SteelSystemCommon.CommandCode.MasterSet
                                                    , SteelSystemCommon.ExecuteMode.None);
            // Only the last decimal digit of LOG_LEVEL is passed on, e.g. 23 becomes 3; a
            // non-numeric value makes int.Parse throw.
            int wLogLevel = int.Parse(SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.LOG_LEVEL)) % 10;

            FileInfo fileInfoLog = new FileInfo(wLogFile);
            // The log file is removed before the run and again after it, whether the process ran
            // or failed to start.
            fileInfoLog.Delete();

            Stopwatch sw = new Stopwatch();
            sw.Start();

            SteelCreateDataStorage.CommonData01 data = new SteelCreateDataStorage.CommonData01();
            SteelCreateDataStorage.Instance.GetCommonData01(ref data, DbDoc);

            // Only the first skeleton name is used, and an empty one is replaced by
            // MASTER_DEFAULT.
            string sSkeltonName = data.sSkeletonNameAry[0];
            if (sSkeltonName == string.Empty) {
                sSkeltonName = SteelCommonConst.CadToKey.MASTER_DEFAULT;
            }

            SettingInfo settingInfo = new SettingInfo();
            settingInfo.CmdArg1 = compareFile;
            settingInfo.CmdArg2 = SteelCommonConst.CadToKey.CMD_COMMON_NON;
            settingInfo.CmdArg3 = SteelCommonConst.CadToKey.CMD_COMMON_NON;
            settingInfo.CmdArg4 = SteelCommonConst.CadToKey.CMD_COMMON_NON;
            settingInfo.CmdArg5 = wLogFile;
            settingInfo.CmdArg6 = wLogLevel.ToString();
            settingInfo.CmdArg7 = CsvFile;
            settingInfo.CmdArg8 = SteelCommonConst.CadToKey.AUTO_FLG_COMSPEC_PZ;
            settingInfo.CmdArg9 = sSkeltonName;

            RvIniFile.Write<SettingInfo>(Resources.INI_SFX_SEC_SETTING, settingInfo, CsvFile);

            string w_CreateId;
            string w_ReadId;
            string w_exefile;
            ProcessStartInfo processInfo = GetSkeltonProsess(CsvFile, out w_CreateId, out w_ReadId, out w_exefile);

            Result wRet = Result.Succeeded;
            //Revit制御用プロセス起動
            try {
                // WaitForExit blocks this command until the process ends, so the exit code checked
                // below is final.
                Process process = System.Diagnostics.Process.Start(processInfo);
                process.WaitForExit();

                if (process.ExitCode != 0) {
                    wRet = Result.Cancelled;
                }
            } catch (System.SystemException) {
                wRet = Result.Failed;
            }
            fileInfoLog.Delete();
            return wRet;
        }
    }
}
