namespace Common.Infrastructure.Enums.Plugin
{
    /// <summary>
    /// The host program that started this one as its plugin; None when it runs on its own.
    /// </summary>
    public enum PluginEnum
    {
        None,
        PhotoShop,
        Lightroom,
        LightroomPlugin,
        ABApertyPlugin
    }
}
