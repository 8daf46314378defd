using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace RvCommon
{
    /// <summary>
    /// Revitアドイン共通関数
    /// </summary>
    public static class RvCommonFuncs
    {
        //リボン
        public static readonly string AppTabName = "すけるTON";                        //!< リボンタブ名
        public static readonly string RibbonMenuUnderTitle = "すけるTON for Revit";    //!< リボンパネル名
        public static readonly string RbnBtnSkeMasterText = "マスター選択";            //!< マスター選択ボタン
        public static readonly string RbnBtnRcsText = "RCS接合部";                     //!< RCS接合部ボタン
        public static readonly string RbnBtnEditMapping = "定義ファイル編集";          //!< 定義ファイル編集ボタン

        //メニューコマンド名称(リボンボタンのテキスト、トランザクション名)
        public static readonly string MenuCmdSteelCreatePriBase = "仮ベース配置";
        public static readonly string MenuCmdCsvCompareChangeColor = "連携判定チェック";
        public static readonly string MenuCmdHideDetailShape = "詳細部材 表示";
        public static readonly string MenuCmdAutoDetailTag = "タグ配置";
        public static readonly string MenuCmdSteelInputPriorityGrid = "通芯丸め優先設定";
        public static readonly string MenuCmdResetElementColor = "一時的な確認色の解除";
        public static readonly string MenuCmdDeleteUnusedDirectShapeType = "未使用のDirectShapeTypeの削除";
        public static readonly string MenuCmdSteelInputPostColumnSetting = "属性設定 柱";
        public static readonly string MenuCmdSteelInputMiddleBeamSetting = "属性設定 梁";
        public static readonly string MenuCmdSteelInputMiddleBeamAutoSetting = "属性設定 中間梁";
        public static readonly string MenuCmdSteelInputBeamStudSetting = "属性設定 梁スタッド";
        public static readonly string MenuCmdSteelInputExclusionSetting = "属性設定 連携対象外";
        public static readonly string MenuCmdSteelInputFamilyColorSetting = "属性確認";
        public static readonly string MenuCmdSteelInputInitBuzaiUseParameter = "属性解除";
        public static readonly string MenuCmdSetGirderLevelOffset_SetOffset = "始終端レベルオフセット設定";
        public static readonly string MenuCmdFloorAnalysisOn = "解析用床 全有効化";
        public static readonly string MenuCmdFloorAnalysisOff = "解析用床 全無効化";
        public static readonly string MenuCmdCreateAnalysisLine = "解析 全部材自動作成";
        public static readonly string MenuCmdAutoAnalysisConnect = "解析 全部材自動接続";
        public static readonly string MenuCmdAreaAnalysisConnect = "解析 範囲部材自動接続";
        public static readonly string MenuCmdSteelAnalysisAllOrig = "解析 全部材リセット";
        public static readonly string MenuCmdSteelAnalysisOrig = "解析モデルリセット";
        public static readonly string MenuCmdAdjustAnalysisLine_AnalyManual = "解析 選択部材調整";
        public static readonly string MenuCmdCheckAnalysisLine = "解析 全部材接続チェック";
        public static readonly string MenuCmdSetAnalysisReleaseType = "解析 端部設定";
        public static readonly string MenuCmdSetAnalysisOption = "解析 オプション";
        public static readonly string MenuCmdYOffsetConvertMove = "Ｙオフセット→要素移動変換";
        public static readonly string MenuCmdChangeElementReferenceLevel = "参照レベル調整";
        public static readonly string MenuCmdColumnDiarhragmFlagOff = "ダイアフラム表示の無効化";
        public static readonly string MenuCmdFamilyReplace = "トラス束柱ファミリ変換";

        /// <summary>
        /// リボンにタブ名が使用されているか確認する
        /// </summary>
        /// <param name="sTabName">タブ名</param>
        /// <returns>使用されている場合true</returns>
        public static bool IsTabNameUsed(string sTabName)
        {
            return Autodesk.Windows.ComponentManager.Ribbon.Tabs.Any(tab => tab.Title == sTabName || tab.Id == sTabName);
        }

        /// <summary>
        /// Revitのメインウィンドウのハンドルを取得する
        /// </summary>
        public static RvWindowHandle GetRevitWindowHandle()
        {
            return new RvWindowHandle(Process.GetCurrentProcess().MainWindowHandle);
        }

        /// <summary>
        /// ファイルパスからフォルダ(末尾に区切り文字あり)を取得する
        /// </summary>
        /// <param name="sFilePath">ファイルのフルパス</param>
        /// <returns>フォルダ</returns>
        public static string GetPath(string sFilePath)
        {
            string sFileName = string.Empty;
            return GetPath(ref sFileName, sFilePath);
        }

        /// <summary>
        /// ファイルパスをフォルダ(末尾に区切り文字あり)とファイル名に分ける
        /// </summary>
        /// <param name="sFileName">[out]ファイル名</param>
        /// <param name="sFilePath">ファイルのフルパス</param>
        /// <returns>フォルダ</returns>
        public static string GetPath(ref string sFileName, string sFilePath)
        {
            if (string.IsNullOrEmpty(sFilePath))
            {
                sFileName = string.Empty;
                return string.Empty;
            }
            int nPos = sFilePath.LastIndexOfAny(new char[] { '\\', '/' });
            sFileName = sFilePath.Substring(nPos + 1);
            return sFilePath.Substring(0, nPos + 1);
        }

        /// <summary>
        /// 外部プロセスを実行する
        /// </summary>
        /// <param name="sExePath">実行ファイル</param>
        /// <param name="sArg">引数</param>
        /// <param name="sWorkDir">作業フォルダ</param>
        /// <param name="nExitCode">[out]終了コード(終了を待たない場合は0)</param>
        /// <param name="bWait">終了を待つ場合true</param>
        /// <returns>起動できた場合true</returns>
        public static bool ExecProcess(string sExePath, string sArg, string sWorkDir, out int nExitCode, bool bWait)
        {
            nExitCode = 0;
            if (!File.Exists(sExePath))
            {
                return false;
            }
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(sExePath, sArg)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WorkingDirectory = sWorkDir,
                };
                using (Process process = Process.Start(info))
                {
                    if (bWait)
                    {
                        process.WaitForExit();
                        nExitCode = process.ExitCode;
                    }
                }
                return true;
            }
            catch (SystemException)
            {
                return false;
            }
        }
    }
}
