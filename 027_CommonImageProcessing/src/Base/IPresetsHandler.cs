using Common.ImageProcessing.Primitives;

namespace Common.ImageProcessing.Base
{
    /// <summary>
    /// The image engine's work on preset files.
    /// </summary>
    public interface IPresetsHandler
    {
        /// <summary>
        /// Gives the preset in its file the new name.
        /// </summary>
        void RenamePreset(PresetSettings presetSettings, string name);
    }
}
