/*
 * Program-wide debug flags read from DebugSettings.json; each defaults to false.
 */
namespace Common.Settings.Trace.DataModels
{
    public class GlobalSettings
    {
        public bool AllowMultipleInstances { get; set; }
    }
}
