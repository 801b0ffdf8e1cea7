namespace Common.Infrastructure.Enums.Dialogs
{
    /// <summary>
    /// The choice made in the restore-from-backup dialog; None when it was closed without one.
    /// </summary>
    public enum RestoreFromBackupDialogButton
    {
        None,
        Open,
        Restore,
    }
}
