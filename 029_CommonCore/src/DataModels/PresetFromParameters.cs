using System.Collections.Generic;

namespace Common.Core.DataModels
{
    /// <summary>
    /// A named preset of an effect: values by parameter name (null where the preset names a
    /// parameter without a value), and its slider gradient colours and their positions.
    /// </summary>
    public class PresetFromParameters
    {
        public PresetFromParameters(string name, Dictionary<string, double?> values, List<string> sliderBackgroundList, List<float> offsets)
        {
            Name = name;
            Preset = values;
            SliderBackgroundList = sliderBackgroundList;
            Offsets = offsets;
        }

        public string Name { get; }

        public Dictionary<string, double?> Preset { get; }

        public List<string> SliderBackgroundList { get; }

        public List<float> Offsets { get; }

        /// <summary>
        /// The preset's swatch: its slider colours as a gradient at their offsets (evenly spread
        /// when it has none), one colour as a plain brush, or no brush without colours.
        /// </summary>
        public System.Windows.Media.Brush Background => _background ??= CreateBackground();

        private System.Windows.Media.Brush _background;

        private System.Windows.Media.Brush CreateBackground()
        {
            if (SliderBackgroundList == null || SliderBackgroundList.Count == 0)
            {
                return null;
            }

            System.Windows.Media.Color GetColor(int index) => (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(SliderBackgroundList[index]);
            if (SliderBackgroundList.Count == 1)
            {
                return new System.Windows.Media.SolidColorBrush(GetColor(0));
            }

            var gradient = new System.Windows.Media.LinearGradientBrush();
            for (int i = 0; i < SliderBackgroundList.Count; i++)
            {
                double offset = Offsets != null && i < Offsets.Count ? Offsets[i] : (double)i / (SliderBackgroundList.Count - 1);
                gradient.GradientStops.Add(new System.Windows.Media.GradientStop(GetColor(i), offset));
            }

            return gradient;
        }
    }
}
