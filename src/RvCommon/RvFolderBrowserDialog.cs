/*
 * Wraps the WinForms folder dialog. The constructor stores the description, the start folder and
 * the new-folder button setting, and ShowDialog applies them to a fresh dialog owned by the given
 * window or by the Revit main window. After the call, SelectFolder holds the chosen path, or an
 * empty string if the result was not OK.
 */
using System.IO;
using System.Windows.Forms;

namespace RvCommon
{
    /// <summary>
    /// フォルダ選択ダイアログ
    /// </summary>
    public class RvFolderBrowserDialog
    {
        private readonly string m_sDescription;       //!< 説明文
        private readonly string m_sInitFolder;        //!< 初期フォルダ
        private readonly bool m_bShowNewFolderButton; //!< 新しいフォルダボタンを表示する場合true
        private string m_sSelectFolder = string.Empty;

        /// <summary>選択されたフォルダ(OK以外で閉じた場合は空文字)</summary>
        public string SelectFolder { get { return m_sSelectFolder; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sDescription">ダイアログに表示する説明文</param>
        /// <param name="sInitFolder">初期フォルダ(存在しない場合は指定しない)</param>
        /// <param name="bShowNewFolderButton">新しいフォルダボタンを表示する場合true</param>
        public RvFolderBrowserDialog(string sDescription, string sInitFolder, bool bShowNewFolderButton = true)
        {
            // Nulls become empty strings so the later Length check needs no null test.
            m_sDescription = sDescription ?? string.Empty;
            m_sInitFolder = sInitFolder ?? string.Empty;
            m_bShowNewFolderButton = bShowNewFolderButton;
        }

        /// <summary>
        /// ダイアログを表示する
        /// </summary>
        /// <param name="owner">親ウィンドウ(nullの場合Revitのメインウィンドウ)</param>
        /// <returns>ダイアログの結果</returns>
        public DialogResult ShowDialog(IWin32Window owner = null)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.Description = m_sDescription;
                dlg.ShowNewFolderButton = m_bShowNewFolderButton;
                // A start folder that is empty or missing on disk is ignored, and the dialog keeps
                // its default selection.
                if (m_sInitFolder.Length > 0 && Directory.Exists(m_sInitFolder))
                {
                    dlg.SelectedPath = m_sInitFolder;
                }
                DialogResult result = dlg.ShowDialog(owner ?? RvCommonFuncs.GetRevitWindowHandle());
                // This is set again on every call, so cancelling after an earlier OK clears the
                // previous path.
                m_sSelectFolder = result == DialogResult.OK ? dlg.SelectedPath : string.Empty;
                return result;
            }
        }
    }
}
