namespace Common.Infrastructure.Interfaces.Plugin
{
    public interface IPluginManager
    {
        bool IsPluginMode { get; }
        bool IsLightroomPlugin { get; }
        string OriginalImageName { get; }
        void CheckPluginsUpdate();
        void UninstallLightroomExternalEditor();
    }
}
