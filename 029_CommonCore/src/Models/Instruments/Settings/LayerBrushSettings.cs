namespace Common.Core.Models.Instruments.Settings
{
    /// <summary>
    /// The brush settings of the layer tool's mask commands.
    /// </summary>
    public class LayerBrushSettings : InstrumentBrushSettings
    {
    }
}
