namespace Common.Infrastructure.Interfaces.Plugin
{
    /// <summary>
    /// The plugin install window, shown modally.
    /// </summary>
    public interface IPluginInstallView
    {
        void ShowDialog();
    }
}
