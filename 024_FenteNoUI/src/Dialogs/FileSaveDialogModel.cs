using System;
using System.Windows;
using Common.Infrastructure.Enums.Dialogs;

namespace FenteNo.UI.Dialogs
{
    /// <summary>
    /// The save-changes prompt's choices: Save (Yes) and Don't Save (No) go on and run the success
    /// callback, Cancel stays; each closes the prompt's window. The caller reads Result to know
    /// whether to save first.
    /// </summary>
    public class FileSaveDialogModel
    {
        private readonly Action _success;

        public FileSaveDialogModel(Action success)
        {
            _success = success;
        }

        /// <summary>
        /// None until a button is pressed.
        /// </summary>
        public DialogResult Result { get; private set; } = DialogResult.None;

        public void Save(object window)
        {
            Finish(window, DialogResult.Yes);
            _success?.Invoke();
        }

        public void DontSave(object window)
        {
            Finish(window, DialogResult.No);
            _success?.Invoke();
        }

        public void Cancel(object window)
        {
            Finish(window, DialogResult.Cancel);
        }

        private void Finish(object window, DialogResult result)
        {
            Result = result;
            if (window != null)
            {
                CloseWindow(window);
            }
        }

        // Kept apart so that the WPF window type is only loaded when there is a window to close.
        private static void CloseWindow(object window)
        {
            (window as Window)?.Close();
        }
    }
}
