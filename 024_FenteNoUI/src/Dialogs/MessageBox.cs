using System.Windows;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces.Dialogs;

namespace FenteNo.UI.Dialogs
{
    /// <summary>
    /// The system's message box: a caption, a text and the buttons asked for, answered with the
    /// button the user chose. It is owned by the main window while that window is shown, and is
    /// always shown from the interface thread.
    /// </summary>
    public class MessageBox : IMessageBox
    {
        public void Show(string message)
        {
            Show(string.Empty, message, CustomMessageBoxButton.Ok, MessageBoxImage.None);
        }

        public void Show(string caption, string message)
        {
            Show(caption, message, CustomMessageBoxButton.Ok, MessageBoxImage.None);
        }

        public DialogResult Show(string caption, string message, CustomMessageBoxButton buttons)
        {
            return Show(caption, message, buttons, MessageBoxImage.None);
        }

        public void ShowError(string caption, string message)
        {
            Show(caption, message, CustomMessageBoxButton.Ok, MessageBoxImage.Error);
        }

        private static DialogResult Show(string caption, string message, CustomMessageBoxButton buttons, MessageBoxImage image)
        {
            var dispatcher = Application.Current.Dispatcher;
            if (!dispatcher.CheckAccess())
            {
                return dispatcher.Invoke(() => Show(caption, message, buttons, image));
            }

            var owner = Application.Current.MainWindow;
            MessageBoxButton button = ToMessageBoxButton(buttons);
            MessageBoxResult result = owner is { IsVisible: true }
                ? System.Windows.MessageBox.Show(owner, message, caption, button, image)
                : System.Windows.MessageBox.Show(message, caption, button, image);
            return ToDialogResult(result);
        }

        /// <summary>
        /// A box without buttons still needs one to be closed, so it gets OK; Delete-or-Cancel is
        /// OK (delete) and Cancel.
        /// </summary>
        private static MessageBoxButton ToMessageBoxButton(CustomMessageBoxButton buttons) => buttons switch
        {
            CustomMessageBoxButton.OkCancel => MessageBoxButton.OKCancel,
            CustomMessageBoxButton.DeleteOrCancel => MessageBoxButton.OKCancel,
            CustomMessageBoxButton.YesNo => MessageBoxButton.YesNo,
            CustomMessageBoxButton.YesNoCancel => MessageBoxButton.YesNoCancel,
            _ => MessageBoxButton.OK,
        };

        private static DialogResult ToDialogResult(MessageBoxResult result) => result switch
        {
            MessageBoxResult.OK => DialogResult.Ok,
            MessageBoxResult.Yes => DialogResult.Yes,
            MessageBoxResult.No => DialogResult.No,
            MessageBoxResult.Cancel => DialogResult.Cancel,
            _ => DialogResult.None,
        };
    }
}
