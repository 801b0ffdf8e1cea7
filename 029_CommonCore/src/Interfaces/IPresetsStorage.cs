namespace Common.Core.Interfaces
{
    /// <summary>
    /// Keeps the presets panel's state between its uses.
    /// </summary>
    public interface IPresetsStorage
    {
        /// <summary>
        /// Remembers the presets tab that is shown, by its type name.
        /// </summary>
        void SetCurrentPresetTab(string tabTypeName);
    }
}
