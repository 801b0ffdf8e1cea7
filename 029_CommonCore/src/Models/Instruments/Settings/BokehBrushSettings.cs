using Common.Infrastructure.Enums;
using CyraTo;

namespace Common.Core.Models.Instruments.Settings
{
    /// <summary>
    /// The brush settings of the bokeh, magic lights and watercolour brushes: they start painting with the first (light) mode, with the brush as the masking tool.
    /// </summary>
    public class BokehBrushSettings : InstrumentBrushSettings
    {
        public BokehBrushSettings()
        {
            MaskingButtonType = MaskingType.Brush;
            SelectedBrushMode = BrushModeEnum.bmLight;
        }
    }
}
