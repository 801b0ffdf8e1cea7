using System;
using System.Windows;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics.Loggers;
using FenteNo.UI.Views.Dialogs;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace FenteNo.UI.Dialogs
{
    /// <summary>
    /// The message box with two buttons (for example Delete and Cancel). It is shown modally from
    /// the interface thread and answers with the button chosen, plus CheckboxChecked when its
    /// checkbox was ticked; closing it any other way answers None.
    /// </summary>
    public class TwoButtonMessageBox : ICustomMessageBox
    {
        public DialogResult ShowDialog(MessageBoxInfo info)
        {
            var dispatcher = Application.Current.Dispatcher;
            if (!dispatcher.CheckAccess())
            {
                return dispatcher.Invoke(() => ShowDialog(info));
            }

            var dialogResult = DialogResult.None;
            var view = new TwoButtonsMessageBoxView();
            view.MessageBoxClosed += (_, e) => dialogResult = ToDialogResult(e);
            PlaceView(view);
            view.ShowDialog(info);
            return dialogResult;
        }

        /// <summary>
        /// Over the main window while it is shown; before that, centred on screen, in the taskbar
        /// and on top, so it is not hidden.
        /// </summary>
        private static void PlaceView(Window view)
        {
            try
            {
                var mainWindow = Application.Current.MainWindow;
                if (mainWindow != null && mainWindow != view && mainWindow.IsVisible)
                {
                    view.Owner = mainWindow;
                    view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                else
                {
                    view.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    view.ShowInTaskbar = true;
                    view.Topmost = true;
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
        }

        private static DialogResult ToDialogResult(CustomMessageBoxClosedEventArgs e)
        {
            DialogResult result = e.DialogResult switch
            {
                MessageBoxResult.Yes => DialogResult.Yes,
                MessageBoxResult.No => DialogResult.No,
                MessageBoxResult.Cancel => DialogResult.Cancel,
                MessageBoxResult.OK => DialogResult.Ok,
                _ => DialogResult.None,
            };
            if (e.IsCheckboxChecked)
            {
                result += (int)DialogResult.CheckboxChecked;
            }

            return result;
        }
    }
}
