// Stand-in for the Windows API Code Pack's CommonOpenFileDialog: the pick is handed on to
// Windows Forms' FolderBrowserDialog.
using System;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Shell;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public class CommonOpenFileDialog : IDisposable
    {
        public bool IsFolderPicker { get; set; }

        public bool Multiselect { get; set; }

        public bool EnsureReadOnly { get; set; }

        public bool AllowNonFileSystemItems { get; set; }

        public string InitialDirectory { get; set; }

        public ShellObject FileAsShellObject { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = InitialDirectory ?? "" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return CommonFileDialogResult.Cancel;

                FileAsShellObject = ShellObject.FromParsingName(dialog.SelectedPath);
                return CommonFileDialogResult.Ok;
            }
        }

        /// <summary>
        /// The FolderBrowserDialog is released when ShowDialog returns, so nothing is left to free.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public enum CommonFileDialogResult
    {
        Ok,
        Cancel
    }
}
