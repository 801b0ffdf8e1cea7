/*
 * Lets callers pick a folder through the same dialog calls they use for files. The description
 * given to the constructor titles the window, FileName reads or presets the selected path, and
 * ShowDialog answers in the program's own result type.
 */
using System;
using System.Windows.Forms;
using Common.Infrastructure.Interfaces.Dialogs;
using DialogResult = Common.Infrastructure.Enums.Dialogs.DialogResult;

namespace FenteNo.UI.Dialogs
{
    /// <summary>
    /// Wraps a Windows Forms folder browser behind IDialog: FileName is the chosen folder.
    /// </summary>
    internal class FolderDialog : IDialog, IDisposable
    {
        /// <summary>
        /// The description becomes the window's title instead of text inside the browser.
        /// </summary>
        private readonly FolderBrowserDialog _dialog = new() { UseDescriptionForTitle = true };

        public FolderDialog(string description)
        {
            _dialog.Description = description;
        }

        public string FileName
        {
            get => _dialog.SelectedPath;
            set => _dialog.SelectedPath = value;
        }

        public DialogResult ShowDialog()
        {
            return FileDialogHelper.ToDialogResult(_dialog.ShowDialog());
        }

        public void Dispose()
        {
            _dialog.Dispose();
        }
    }
}
