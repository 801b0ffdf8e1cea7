/*
 * Shows an information box modally on the UI thread and turns the window's close event into the
 * shared DialogResult. Each call builds a fresh view, hooks the static close handler to it and
 * positions it relative to the main window. It then blocks in the view's ShowDialog. The handler
 * writes the result into a static field, which ShowDialog returns once the window has closed.
 * Because the view and the result are static, every instance shares them.
 */
using System;
using System.Windows;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics.Loggers;
using FenteNo.UI.ViewModels.Dialogs;
using FenteNo.UI.Views.Dialogs;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace FenteNo.UI.Dialogs
{
    public class CustomInfoBox : ICustomMessageBox
    {
        /// <summary>
        /// Replaced on every call; one view exists per shown dialog.
        /// </summary>
        private static CustomInfoBoxView _dialogView;
        /// <summary>
        /// Written by OnMessageDialogClosed while the window closes, then read by ShowDialog.
        /// </summary>
        private static DialogResult _dialogResult;

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="info">The message box informations.</param>
        public DialogResult ShowDialog(MessageBoxInfo info)
        {
            var dispatcher = Application.Current.Dispatcher;
            // Off the UI thread, the call is re-entered through Invoke, which blocks the caller
            // until the user answers.
            if (!dispatcher.CheckAccess())
            {
                return dispatcher.Invoke(() =>
                {
                    return ShowDialog(info);
                });
            }

            // A fresh window is needed each time because a closed WPF window cannot be shown
            // again.
            InitializeDialog();

            _dialogView.ShowDialog(info);
            // Holds the value the close handler stored before the modal call returned.
            return _dialogResult;
        }
        private static void InitializeDialog()
        {
            var mainWindow = Application.Current.MainWindow;

            _dialogView = new CustomInfoBoxView();
            _dialogView.MessageBoxClosed += OnMessageDialogClosed;

            try
            {
                // A visible main window becomes the owner. Without one, the box stands alone,
                // topmost and in the taskbar, so it is not lost behind other windows.
                if (mainWindow != null && mainWindow.IsVisible)
                {
                    _dialogView.Owner = mainWindow;
                    _dialogView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                else
                {
                    _dialogView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    _dialogView.ShowInTaskbar = true;
                    _dialogView.Topmost = true;
                }
            }
            catch (Exception ex)
            {
                // A positioning failure is only logged, and the box is still shown with whatever
                // settings were applied.
                Log.Warning(ex);
            }
        }
        private static void OnMessageDialogClosed(object sender, CustomMessageBoxClosedEventArgs e)
        {
            // Reset first so an unmapped button gives None rather than the previous dialog's
            // answer.
            _dialogResult = DialogResult.None;
            switch (e.DialogResult)
            {
                case MessageBoxResult.Yes:
                    _dialogResult = DialogResult.Yes;
                    break;
                case MessageBoxResult.No:
                    _dialogResult = DialogResult.No;
                    break;
                case MessageBoxResult.Cancel:
                    _dialogResult = DialogResult.Cancel;
                    break;
                case MessageBoxResult.OK:
                    _dialogResult = DialogResult.Ok;
                    break;
            }
            if (e.IsCheckboxChecked)
            {
                // Adds the checkbox value onto the button result, so one DialogResult carries both
                // the button and the checkbox state.
                _dialogResult += (int)DialogResult.CheckboxChecked;
            }
        }
    }
}
