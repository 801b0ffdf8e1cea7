using Common.Brush.Models;
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Erase.Models
{
    /// <summary>
    /// Turns the erase brush's size in screen pixels into the engine's brush settings: a hard,
    /// fully opaque round brush whose radius follows the image as the view shows it.
    /// </summary>
    public class BrushSettingsConverter
    {
        private const int FullOpacity = 100;
        private const int HardEdge = 0;

        public BrushSettingWrapper ToMiplType(int brushSize, IRenderManager renderManager)
        {
            return new BrushPresetModel { Size = brushSize, Opacity = FullOpacity, Softness = HardEdge }.ToMiplType(renderManager);
        }
    }
}
