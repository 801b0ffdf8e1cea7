using System;
using CyraTo;

namespace Common.Filters.Interfaces
{
    /// <summary>
    /// An effect set with a slider: its range, the value shown while dragging (ValueUI) and the
    /// engine's value (ValueModel), the slider's colours, and a preview before the value is set.
    /// </summary>
    public interface ISliderEffectModel : IValueEffectModel<double>
    {
        event Action ValueUIChanged;

        event Action ValueModelChanged;

        event Action<bool> IsEnabledChanged;

        bool IsEnabled { get; }

        double MinValue { get; }

        double MaxValue { get; }

        double ValueUI { get; }

        double ValueModel { get; }

        System.Windows.Media.Brush SliderBackground { get; }

        System.Windows.Media.Brush SliderBackgroundHover { get; }

        bool IsBackgroundGradient { get; }

        string ValueFormatString { get; }

        void PreviewUpdateValue(double nextValue, OverlayPixelsTypeEnum pixelsType = default);

        void SetValueUI(double value);

        void SetValueModel(double value);

        void SetIsValueAffectsParent(bool isValueAffectsParent, bool isNeedSetValues);
    }
}
