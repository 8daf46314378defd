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
