using Common.Infrastructure.Structures.Dialog;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    /// <summary>
    /// Offers a catalog that cannot be opened as it is, or restored from one of its backups.
    /// </summary>
    public interface IRestoreFromBackupDialog
    {
        RestoreFromBackupDialogResult ShowDialog(string catalogPath);
    }
}
