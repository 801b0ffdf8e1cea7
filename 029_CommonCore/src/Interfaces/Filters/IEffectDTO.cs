using System;
using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// One parameter of an effect as the editor shows it: its value in model units and the
    /// converters between the model, the interface and the image engine.
    /// </summary>
    public interface IEffectDTO : ICloneable
    {
        string ParamName { get; }

        string EffectName { get; }

        string Name { get; }

        EffectType EffectType { get; }

        double Value { get; }

        double Default { get; }

        double MinValue { get; }

        double MaxValue { get; }

        bool IsNonLinearForRaw { get; }

        List<string> SliderBackgroundList { get; }

        EffectDependencies Dependencies { get; }

        Func<double, IEffectDTO, double> ConverterToUI { get; }

        Func<double, IEffectDTO, double> ConverterFromUIToModel { get; }

        Func<double, string> GetHistoryValue { get; set; }

        bool IsHidden { get; }

        string NumberFormat { get; }

        object OptionalData { get; set; }

        object OptionalDataDefault { get; }

        string OptionalDataInfo { get; set; }

        float GetMiplValue();

        bool IsEffectChanged();
    }
}
