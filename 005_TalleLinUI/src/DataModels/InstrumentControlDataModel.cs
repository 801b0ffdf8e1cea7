/*
 * Immutable settings for one numeric control: its minimum, maximum and default values, a name, and
 * two callbacks, PreviewValueUpdated and ValueUpdated, that each receive a double. The constructor
 * checks neither the order of the three values nor the callbacks for null.
 */
using System;

namespace TalleLin.UI.DataModels
{
    public class InstrumentControlDataModel
    {
        public double MinValue { get; }
        public double MaxValue { get; }
        public double DefaultValue { get; }
        public string Name { get; }
        public Action<double> PreviewValueUpdated { get; }
        public Action<double> ValueUpdated { get; }

        public InstrumentControlDataModel(double minValue, double maxValue, double defaultValue, string name,
            Action<double> previewValueUpdated, Action<double> valueUpdated)
        {
            MinValue = minValue;
            MaxValue = maxValue;
            DefaultValue = defaultValue;
            Name = name;
            PreviewValueUpdated = previewValueUpdated;
            ValueUpdated = valueUpdated;
        }
    }
}
