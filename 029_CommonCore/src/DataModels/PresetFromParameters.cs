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
            Values = values;
            SliderBackgroundList = sliderBackgroundList;
            Offsets = offsets;
        }

        public string Name { get; }

        public Dictionary<string, double?> Values { get; }

        public List<string> SliderBackgroundList { get; }

        public List<float> Offsets { get; }
    }
}
