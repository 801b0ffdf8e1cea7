namespace Common.Plugin.Hosts
{
    /// <summary>
    /// The plugin for Adobe Lightroom Classic (a stand-in: see HostPlugin).
    /// </summary>
    public sealed class LightroomPlugin : HostPlugin
    {
        public LightroomPlugin() : base("Adobe Lightroom Classic")
        {
        }
    }
}
