using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Common.Filters.UserControls
{
    /// <summary>
    /// The slider of an effect, which gives its behaviours the thumb that the user drags.
    /// </summary>
    public class EffectSlider : Slider
    {
        public Thumb SliderThumb => (GetTemplateChild("PART_Track") as Track)?.Thumb;
    }
}
