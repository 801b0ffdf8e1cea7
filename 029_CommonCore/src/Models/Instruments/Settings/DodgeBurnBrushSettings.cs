namespace Common.Core.Models.Instruments.Settings
{
    /// <summary>
    /// The brush settings of dodge and burn: like the bokeh brush's, it starts dodging
    /// (lightening) with the brush.
    /// </summary>
    public class DodgeBurnBrushSettings : BokehBrushSettings
    {
    }
}
