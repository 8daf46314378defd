using System;
using System.IO;
using System.Windows.Forms;
using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// 鉄骨詳細の共通関数
    /// </summary>
    public static class SteelCommonFuncs
    {
        /// <summary>
        /// すけるTONのフォルダ取得結果
        /// </summary>
        public enum enSpath
        {
            Error = -1,     //!< フォルダが見つからない
            Exist = 0,      //!< フォルダあり(設定済み)
            Init = 1,       //!< フォルダあり(ファミリパス未設定)
        }

        /// <summary>
        /// すけるTONのインストールフォルダを指定する環境変数
        /// </summary>
        public const string SFX_INSTALL_DIR = "SFX_INSTALL_DIR";

        /// <summary>
        /// すけるTONのフォルダを取得する
        /// </summary>
        /// <param name="sPath">[out]すけるTONのフォルダ</param>
        /// <param name="owner">メッセージの親ウィンドウ</param>
        /// <param name="bMsg">見つからない場合にメッセージを表示する場合true</param>
        /// <returns>enSpath(負の場合はフォルダなし)</returns>
        public static int GetSfxPath(out string sPath, IWin32Window owner, bool bMsg)
        {
            sPath = Environment.GetEnvironmentVariable(SFX_INSTALL_DIR);
            if (string.IsNullOrEmpty(sPath) || !Directory.Exists(sPath))
            {
                sPath = string.Empty;
                if (bMsg)
                {
                    RvMessageBox.Error("すけるTONのインストールフォルダが見つかりません。\n環境変数" + SFX_INSTALL_DIR + "を確認してください。", owner);
                }
                return (int)enSpath.Error;
            }

            SteelSystemCommon xmlFile = SteelSystemCommon.Instance;
            xmlFile.LoadXml(App.m_staPath);
            if (string.IsNullOrEmpty(xmlFile.GetParamValue(SteelSystemCommon.ParamKey.FAMILY_PATH)))
            {
                return (int)enSpath.Init;
            }
            return (int)enSpath.Exist;
        }

        /// <summary>
        /// すけるTONのファミリフォルダを設定XMLに設定する
        /// </summary>
        /// <param name="bTrace">設定したパスをトレース出力する場合true</param>
        public static void SetFamilyPath(bool bTrace)
        {
            string sPath;
            if (GetSfxPath(out sPath, null, false) < 0)
            {
                return;
            }
            string sFamilyPath = Path.Combine(sPath, "Family");
            SteelSystemCommon.Instance.SaveParam(App.m_staPath, SteelSystemCommon.ParamKey.FAMILY_PATH, SteelSystemCommon.SectionName.FamilySpec, sFamilyPath);
            if (bTrace)
            {
                System.Diagnostics.Trace.WriteLine("FAMILY_PATH=" + sFamilyPath);
            }
        }
    }
}
