using Common.Infrastructure.Enums.Dialogs;

namespace Common.Infrastructure.Structures.Dialog
{
    /// <summary>
    /// What the restore-from-backup dialog ended with: the catalog, the backup chosen to restore
    /// it from (Restore only), and the button.
    /// </summary>
    public readonly struct RestoreFromBackupDialogResult
    {
        public RestoreFromBackupDialogResult(string catalogPath, string backupPath, RestoreFromBackupDialogButton button)
        {
            CatalogPath = catalogPath;
            BackupPath = backupPath;
            Button = button;
        }

        public string CatalogPath { get; }

        public string BackupPath { get; }

        public RestoreFromBackupDialogButton Button { get; }
    }
}
