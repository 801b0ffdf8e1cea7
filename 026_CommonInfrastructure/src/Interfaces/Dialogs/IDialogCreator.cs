namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IDialogCreator
    {
        IMessageBox MessageBox { get; }
        IUpdateWindowsDialog UpdateWindowsDialog { get; }
        ICustomMessageBox CustomMessageBox { get; }
    }
}
