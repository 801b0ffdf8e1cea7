namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IMessageBox
    {
        void Show(string message);
    }
}
