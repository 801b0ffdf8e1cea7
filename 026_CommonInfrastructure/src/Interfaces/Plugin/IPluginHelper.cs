using Common.Infrastructure.Enums.Plugin;

namespace Common.Infrastructure.Interfaces.Plugin
{
    public interface IPluginHelper
    {
        bool IsPluginMode { get; }

        bool IsBatchPluginMode { get; }

        bool IsLightroomPlugin { get; }

        bool IsPhotoshopPlugin();

        PluginEnum CurrentPlugin { get; }
    }
}
