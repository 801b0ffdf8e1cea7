using Common.Infrastructure.Enums;

namespace Common.Core.Models.Instruments.Settings
{
    /// <summary>
    /// The brush settings an instrument keeps while it is used: which masking tool is chosen and
    /// whether its mask is shown over the image.
    /// </summary>
    public class InstrumentBrushSettings
    {
        public MaskingType MaskingButtonType { get; set; }

        public bool IsMaskVisible { get; set; }
    }
}
