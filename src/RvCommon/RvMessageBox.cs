/*
 * Static wrappers over the Windows Forms MessageBox that share one caption, which starts as
 * "Revit" and, once changed through Caption, applies to every later box.
 */
using System.Windows.Forms;

namespace RvCommon
{
    public class RvMessageBox
    {
        private static string m_Caption = "Revit";

        public static string Caption
        {
            get
            {
                return m_Caption;
            }
            set
            {
                m_Caption = value;
            }
        }

        public static void Info(string msg, IWin32Window winHandle = null)
        {
            // A null winHandle shows the box without an owner window.
            MessageBox.Show(winHandle, msg, Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public static void Error(string msg, IWin32Window winHandle = null)
        {
            MessageBox.Show(winHandle, msg, Caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// The answer is reduced to the RvMessageBoxResults values. Yes or OK give 1, and No,
        /// Cancel or closing the box give 0. Passing false for bYesNo swaps in OK/Cancel buttons.
        /// </summary>
        public static int YesNo(string msg, bool bYesNo = true, IWin32Window winHandle = null)
        {
            MessageBoxButtons buttons = ((!bYesNo) ? MessageBoxButtons.OKCancel : MessageBoxButtons.YesNo);
            DialogResult dialogResult = MessageBox.Show(winHandle, msg, Caption, buttons, MessageBoxIcon.Question);
            if (dialogResult == DialogResult.Yes || dialogResult == DialogResult.OK)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Shows Yes/No buttons, or OK/Cancel when bYesNo is false. It returns the raw DialogResult
        /// instead of a code and takes no owner window.
        /// </summary>
        public static DialogResult YesNoCancel(string msg, bool bYesNo = true)
        {
            MessageBoxButtons buttons = ((!bYesNo) ? MessageBoxButtons.OKCancel : MessageBoxButtons.YesNo);
            return MessageBox.Show(msg, Caption, buttons, MessageBoxIcon.Question);
        }
    }

    /// <summary>
    /// RvMessageBox.YesNoの戻り値
    /// </summary>
    public static class RvMessageBoxResults
    {
        public const int No = 0;    //!< いいえ・キャンセル
        public const int Yes = 1;   //!< はい・OK
    }
}
