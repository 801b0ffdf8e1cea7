/*
 * A dialog with a FileName that can be read and set; ShowDialog returns a DialogResult.
 */
using Common.Infrastructure.Enums.Dialogs;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IDialog
    {
        string FileName { get; set; }
        DialogResult ShowDialog();
    }
}
