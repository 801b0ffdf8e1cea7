namespace Common.Infrastructure.Interfaces.Plugin
{
    /// <summary>
    /// Opens the window that installs the program as a plugin of its host applications.
    /// </summary>
    public interface IPluginDialogCreator
    {
        void ShowInstallWindow();
    }
}
