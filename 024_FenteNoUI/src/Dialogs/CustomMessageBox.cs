/*
 * Shows the general custom message box modally on the UI thread and returns the user's choice as
 * the shared DialogResult. Every call creates a new view behind ICustomMessageBoxView, subscribes
 * the static close handler and places the window. It then waits in the view's ShowDialog. The
 * handler converts the WPF MessageBoxResult and checkbox state into the static result field, which
 * is returned after the window closes. The view and result fields are static and shared across
 * instances.
 */
using System;
using System.Windows;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics.Loggers;
using FenteNo.UI.Interfaces;
using FenteNo.UI.ViewModels.Dialogs;
using FenteNo.UI.Views.Dialogs;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace FenteNo.UI.Dialogs
{
    public class CustomMessageBox : ICustomMessageBox
    {
        /// <summary>
        /// Held through the view interface; a new window is assigned on each call.
        /// </summary>
        private static ICustomMessageBoxView _dialogView;
        /// <summary>
        /// Set by the close handler, then returned by ShowDialog.
        /// </summary>
        private static DialogResult _dialogResult;

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="info">The message box informations.</param>
        public DialogResult ShowDialog(MessageBoxInfo info)
        {
            var dispatcher = Application.Current.Dispatcher;
            // Calls from other threads are marshalled with the synchronous Invoke, so the returned
            // result is the one from the UI-thread call.
            if (!dispatcher.CheckAccess())
            {
                return dispatcher.Invoke(() =>
                {
                    return ShowDialog(info);
                });
            }

            // Must run before ShowDialog so the close handler is attached when the user answers.
            InitializeDialog();

            _dialogView.ShowDialog(info);
            return _dialogResult;
        }
        private static void InitializeDialog()
        {
            var mainWindow = Application.Current.MainWindow;

            _dialogView = new CustomMessageBoxView();
            _dialogView.MessageBoxClosed += OnMessageDialogClosed;

            try
            {
                // Centers over a visible main window. Otherwise the box is centered on screen and
                // kept topmost with a taskbar entry.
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
                // Errors while positioning are logged rather than thrown, so the message is still
                // displayed.
                Log.Warning(ex);
            }
        }
        private static void OnMessageDialogClosed(object sender, CustomMessageBoxClosedEventArgs e)
        {
            // Starts from None so a close with no matching button does not reuse the previous
            // result.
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
                // The checkbox state is folded into the same return value by adding its numeric
                // value to the button result.
                _dialogResult += (int)DialogResult.CheckboxChecked;
            }
        }
    }
}
