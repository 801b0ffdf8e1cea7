namespace Common.Plugin.Hosts
{
    /// <summary>
    /// The plugin for Adobe Photoshop (a stand-in: see HostPlugin).
    /// </summary>
    public sealed class PhotoshopPlugin : HostPlugin
    {
        public PhotoshopPlugin() : base("Adobe Photoshop")
        {
        }
    }
}
