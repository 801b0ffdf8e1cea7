namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IUpdateWindowsDialog
    {
        /// <summary>
        /// Shows the dialog when an update must be installed first; true when it was shown.
        /// </summary>
        bool TryShowDialog();
    }
}
