using System;
using System.Windows.Forms;
using Common.Infrastructure.Interfaces.Dialogs;
using DialogResult = Common.Infrastructure.Enums.Dialogs.DialogResult;

namespace FenteNo.UI.Dialogs
{
    /// <summary>
    /// Wraps a Windows open-file dialog behind IOpenDialog and owns it: Dispose releases it.
    /// FileNames holds every chosen file, FileName the first.
    /// </summary>
    internal class OpenDialog : IOpenDialog, IDisposable
    {
        private readonly OpenFileDialog _dialog;

        public OpenDialog(OpenFileDialog dialog)
        {
            _dialog = dialog;
        }

        public string FileName
        {
            get => _dialog.FileName;
            set => _dialog.FileName = value;
        }

        public string[] FileNames => _dialog.FileNames;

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
