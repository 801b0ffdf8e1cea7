/*
 * Shows a message with or without a caption, or an error; only the overload taking buttons returns
 * a DialogResult.
 */
using Common.Infrastructure.Enums.Dialogs;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IMessageBox
    {
        void Show(string message);
        void Show(string caption, string message);
        DialogResult Show(string caption, string message, CustomMessageBoxButton buttons);
        void ShowError(string caption, string message);
    }
}
