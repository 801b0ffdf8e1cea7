namespace Common.Infrastructure.Interfaces.Plugin
{
    public interface IPluginHelper
    {
        bool IsPluginMode { get; }

        bool IsLightroomPlugin { get; }

        bool IsPhotoshopPlugin();
    }
}
