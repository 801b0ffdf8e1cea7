/*
 * Image view state: mask visibility, an untyped part-zoom value, and control settings to load or
 * reset.
 */
namespace Common.Core.Interfaces.ImageView
{
    public interface IImageViewModel
    {
        bool IsMaskVisible { get; set; }
        object PartImageZoom { get; set; }
        void LoadControlSettings(IControlSettings controlSettings);
        void ResetControlSettings();
    }
}
