/*
 * Wraps the Microsoft.Win32 SaveFileDialog in the same way as the open dialog. A constructor sets
 * the title, filter, start folder, file name and overwrite prompt through SetOption, ShowDialog
 * returns an int code, and FileName reads the chosen path afterwards. The single-name constructor
 * uses RvCommonFuncs.GetPath to get the folder and file name.
 */
using Microsoft.Win32;

namespace RvCommon
{
    public class RvSaveFileDialog
    {
        private SaveFileDialog sfd = new SaveFileDialog();

        public string FileName
        {
            get
            {
                if (sfd == null)
                {
                    return "";
                }

                return sfd.FileName;
            }
        }

        public RvSaveFileDialog(string sTitle, string sFilter, string sOpenName, bool bOverwritePrompt = true)
        {
            string newFileName = "";
            string path = RvCommonFuncs.GetPath(ref newFileName, sOpenName);
            SetOption(sTitle, sFilter, path, newFileName, bOverwritePrompt);
        }

        public RvSaveFileDialog(string sTitle, string sFilter, string sFilePath, string sFileName, bool bOverwritePrompt = true)
        {
            SetOption(sTitle, sFilter, sFilePath, sFileName, bOverwritePrompt);
        }

        /// <summary>
        /// Empty strings keep the dialog's current value, and null strings throw when Length is
        /// read. OverwritePrompt is always applied.
        /// </summary>
        public void SetOption(string sTitle, string sFilter, string sFilePath, string sFileName, bool bOverwritePrompt = true)
        {
            if (sTitle.Length > 0)
            {
                sfd.Title = sTitle;
            }

            if (sFilter.Length > 0)
            {
                sfd.Filter = sFilter;
            }

            if (sFileName.Length > 0)
            {
                sfd.FileName = sFileName;
            }

            if (sFilePath.Length > 0)
            {
                sfd.InitialDirectory = sFilePath;
            }

            sfd.OverwritePrompt = bOverwritePrompt;
        }

        /// <summary>
        /// Returns -1 for a null result, 1 when the user confirms and 0 when they cancel.
        /// </summary>
        public int ShowDialog()
        {
            bool? flag = null;
            flag = sfd.ShowDialog();
            bool? flag2 = flag;
            if (!flag2.HasValue)
            {
                return -1;
            }

            flag2 = flag;
            bool flag3 = false;
            if (!(flag2.GetValueOrDefault() == flag3 & flag2.HasValue))
            {
                return 1;
            }

            return 0;
        }
    }
}
