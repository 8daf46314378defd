/*
 * Wraps the Microsoft.Win32 OpenFileDialog. A constructor configures the title, filter, start
 * folder, file name, existence checks and multiselect, ShowDialog runs the dialog and maps its
 * result to an int, and FileName or FileNames read the selection afterwards. One constructor takes
 * a single name and uses RvCommonFuncs.GetPath to get the folder and file name. The other takes
 * the folder and file name separately. Both constructors go through SetOption, which can also be
 * called later to reconfigure the same dialog.
 */
using Microsoft.Win32;

namespace RvCommon
{
    public class RvOpenFileDialog
    {
        private OpenFileDialog ofd = new OpenFileDialog();

        public string FileName
        {
            get
            {
                if (ofd == null)
                {
                    return "";
                }

                return ofd.FileName;
            }
        }

        public string[] FileNames
        {
            get
            {
                if (ofd == null)
                {
                    return null;
                }

                return ofd.FileNames;
            }
        }

        public RvOpenFileDialog(string sTitle, string sFilter, string sOpenName, bool bFileExists = true, bool bPathExists = true, bool bMultiselect = false)
        {
            string newFileName = "";
            // newFileName is passed by ref and then used as the dialog's file name, and the
            // returned value becomes the initial directory.
            string path = RvCommonFuncs.GetPath(ref newFileName, sOpenName);
            SetOption(sTitle, sFilter, path, newFileName, bFileExists, bPathExists, bMultiselect);
        }

        public RvOpenFileDialog(string sTitle, string sFilter, string sFilePath, string sFileName, bool bFileExists = true, bool bPathExists = true, bool bMultiselect = false)
        {
            SetOption(sTitle, sFilter, sFilePath, sFileName, bFileExists, bPathExists, bMultiselect);
        }

        public void SetOption(string sTitle, string sFilter, string sFilePath, string sFileName, bool bFileExists = true, bool bPathExists = true, bool bMultiselect = false)
        {
            // An empty string leaves the matching dialog setting unchanged. A null string throws,
            // because Length is read.
            if (sTitle.Length > 0)
            {
                ofd.Title = sTitle;
            }

            if (sFilter.Length > 0)
            {
                ofd.Filter = sFilter;
            }

            if (sFileName.Length > 0)
            {
                ofd.FileName = sFileName;
            }

            if (sFilePath.Length > 0)
            {
                ofd.InitialDirectory = sFilePath;
            }

            // The three flags are always applied, so the defaults turn both existence checks on
            // and multiselect off.
            ofd.CheckFileExists = bFileExists;
            ofd.CheckPathExists = bPathExists;
            ofd.Multiselect = bMultiselect;
        }

        /// <summary>
        /// Maps the nullable result: null gives -1, true gives 1 and false gives 0.
        /// </summary>
        public int ShowDialog()
        {
            bool? flag = null;
            flag = ofd.ShowDialog();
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
