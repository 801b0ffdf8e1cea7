namespace Common.Settings.Trace.DataModels
{
    /// <summary>
    /// Settings for testing and support, kept in DebugSettings.json in the settings folder.
    /// </summary>
    public class DebugSettings
    {
        public GlobalSettings GlobalSettings { get; set; } = new();
    }
}
