// Plain stand-in for WPF's file dialogs (PresentationFramework, Microsoft.Win32): only the members
// RvOpenFileDialog and RvSaveFileDialog call. Each ShowDialog shows the WinForms file dialog of the
// same kind with the same settings and hands back what the person chose.
using Forms = System.Windows.Forms;

namespace Microsoft.Win32
{
    /// <summary>A dialog shown modally: true when the person confirms, false when they cancel.</summary>
    public abstract class CommonDialog
    {
        public bool? ShowDialog()
        {
            return RunDialog();
        }

        internal abstract bool? RunDialog();
    }

    /// <summary>The settings and result shared by the open and save dialogs.</summary>
    public abstract class FileDialog : CommonDialog
    {
        public string FileName { get; set; } = string.Empty;
        public string[] FileNames { get; private set; } = new string[0];
        public string Title { get; set; } = string.Empty;
        public string Filter { get; set; } = string.Empty;
        public string InitialDirectory { get; set; } = string.Empty;
        public bool CheckFileExists { get; set; }
        public bool CheckPathExists { get; set; } = true;

        internal bool? Show(Forms.FileDialog dialog)
        {
            using (dialog)
            {
                dialog.Title = Title;
                dialog.Filter = Filter;
                dialog.FileName = FileName;
                dialog.InitialDirectory = InitialDirectory;
                dialog.CheckFileExists = CheckFileExists;
                dialog.CheckPathExists = CheckPathExists;
                if (dialog.ShowDialog() != Forms.DialogResult.OK)
                {
                    return false;
                }
                FileName = dialog.FileName;
                FileNames = dialog.FileNames;
                return true;
            }
        }
    }

    public sealed class SaveFileDialog : FileDialog
    {
        public bool OverwritePrompt { get; set; } = true;

        internal override bool? RunDialog()
        {
            return Show(new Forms.SaveFileDialog { OverwritePrompt = OverwritePrompt });
        }
    }

    public sealed class OpenFileDialog : FileDialog
    {
        public OpenFileDialog()
        {
            CheckFileExists = true;
        }

        public bool Multiselect { get; set; }

        internal override bool? RunDialog()
        {
            return Show(new Forms.OpenFileDialog { Multiselect = Multiselect });
        }
    }
}
