/*
 * Shows a dialog described by a MessageBoxInfo and returns its DialogResult.
 */
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.Enums.Dialogs;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface ICustomMessageBox
    {
        DialogResult ShowDialog(MessageBoxInfo messageBoxInfo);
    }
}
