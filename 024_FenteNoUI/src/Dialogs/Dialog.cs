/*
 * Wraps a Windows Forms file dialog behind IDialog. It passes the file name through, converts the
 * dialog's result into the shared DialogResult, and disposes the wrapped dialog when it is
 * disposed.
 */
using System;
using System.Windows.Forms;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces.Dialogs;
using DialogResult = Common.Infrastructure.Enums.Dialogs.DialogResult;

namespace FenteNo.UI.Dialogs
{
    internal class Dialog : IDialog, IDisposable
    {
        /// <summary>
        /// Owned by this wrapper; Dispose releases it.
        /// </summary>
        private readonly FileDialog _dialog;

        public Dialog(FileDialog dialog)
        {
            _dialog = dialog;
        }

        public void Dispose()
        {
            _dialog.Dispose();
        }
        public string FileName
        {
            get => _dialog.FileName;
            // Setting it before ShowDialog preselects a file name.
            set => _dialog.FileName = value;
        }
        public DialogResult ShowDialog()
        {
            // The shared DialogResult numbers differ from the Windows Forms ones, so it is mapped.
            return FileDialogHelper.ToDialogResult(_dialog.ShowDialog());
        }
    }
}
