// Stand-in for the program's plugins in its host applications (Photoshop, Lightroom) and their
// installer: this build carries no plugin files and reaches no host program, so a host is never
// found, nothing can be installed into it or removed from it, and it is not started.
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Plugin.Hosts
{
    /// <summary>
    /// The program's plugin for one host application, as the install window lists it.
    /// </summary>
    public abstract class HostPlugin : IPlugin
    {
        protected HostPlugin(string hostName)
        {
            DisplayName = hostName;
            Description = "Install <AppName> as a plugin of " + hostName;
        }

        public string DisplayName { get; }

        public string Description { get; }

        /// <summary>
        /// No guide page is known to this build.
        /// </summary>
        public string GuideUrl => null;

        public bool IsElevationRequired => false;

        public bool CanInstall() => false;

        public bool IsInstalled() => false;

        public void Install()
        {
            Log.Info($"{DisplayName}: this build has no plugin to install.");
        }

        public void Uninstall()
        {
            Log.Info($"{DisplayName}: this build installed no plugin to remove.");
        }

        public void LaunchHostApp()
        {
            Log.Info($"{DisplayName} is not found; it is not started.");
        }
    }
}
