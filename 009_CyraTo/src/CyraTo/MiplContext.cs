namespace CyraTo
{
    /// <summary>
    /// Whether the engine runs inside the application or inside a host as a plugin.
    /// </summary>
    public enum MiplContext
    {
        ApplicationComponent,
        PluginComponent
    }
}
