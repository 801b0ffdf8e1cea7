using System;
using Common.ImageProcessing.Primitives;

namespace Common.Core.Models.Picker
{
    /// <summary>
    /// The white-balance picker shared by the panels: whether it is shown over the image, the
    /// request to show it, and the temperature and tint sampled with it.
    /// </summary>
    public class PickerModel
    {
        public event Action<TemperatureTint> ColorPickerValueChanged;

        public event Action ShowPickerExecuted;

        public bool IsPickerShown { get; private set; }

        public void ToggleShowPicker()
        {
            IsPickerShown = !IsPickerShown;
        }
    }
}
