namespace Common.Infrastructure.Interfaces.Plugin
{
    /// <summary>
    /// The program's plugin for one host application: what the install window shows of it, and
    /// installing, removing and starting the host.
    /// </summary>
    public interface IPlugin
    {
        string DisplayName { get; }

        string Description { get; }

        string GuideUrl { get; }

        bool IsElevationRequired { get; }

        bool CanInstall();

        bool IsInstalled();

        void Install();

        void Uninstall();

        void LaunchHostApp();
    }
}
