using System;
using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;

namespace Common.Core.DTO
{
    /// <summary>
    /// An effect parameter read from the effects description. Value and Default are in model
    /// units; the converters map them to the image engine and to the interface.
    /// </summary>
    public class EffectDTO : IEffectDTO
    {
        private const double ChangeTolerance = 1e-6;

        public string ParamName { get; set; }

        public string EffectName { get; set; }

        public string Name { get; set; }

        public EffectType EffectType { get; set; }

        public double Value { get; set; }

        public double Default { get; set; }

        public double MinValue { get; set; }

        public double MaxValue { get; set; }

        public bool IsNonLinearForRaw { get; set; }

        public double DefaultForNonlinearRaw { get; set; }

        public List<string> SliderBackgroundList { get; set; }

        public EffectDependencies Dependencies { get; set; }

        public Func<IEffectDTO, float> ConverterToMipl { get; set; }

        public Func<float, IEffectDTO, double> ConverterToModel { get; set; }

        public Func<double, IEffectDTO, double> ConverterToUI { get; set; }

        public Func<double, IEffectDTO, double> ConverterFromUIToModel { get; set; }

        public Func<double, string> GetHistoryValue { get; set; }

        public bool IsHidden { get; set; }

        /// <summary>
        /// The digits the value is shown with (e.g. "0.00"); null for the default.
        /// </summary>
        public string NumberFormat { get; set; }

        /// <summary>
        /// Data the effect carries beside its value (a curve's points, a texture, a profile).
        /// </summary>
        public object OptionalData { get; set; }

        public object OptionalDataDefault { get; set; }

        /// <summary>
        /// What the optional data is, as shown and kept in the history (e.g. a file's name).
        /// </summary>
        public string OptionalDataInfo { get; set; }

        /// <summary>
        /// The value on the engine's scale; the value itself when no converter is set.
        /// </summary>
        public float GetMiplValue() => ConverterToMipl?.Invoke(this) ?? (float)Value;

        /// <summary>
        /// Sets the value from one on the engine's scale.
        /// </summary>
        public void SetMiplValueToModel(float miplValue)
        {
            Value = ConverterToModel?.Invoke(miplValue, this) ?? miplValue;
        }

        /// <summary>
        /// Sets the default from one on the engine's scale.
        /// </summary>
        public void SetDefaultValueToModel(float miplDefault)
        {
            Default = ConverterToModel?.Invoke(miplDefault, this) ?? miplDefault;
        }

        /// <summary>
        /// A copy with the same values and converters, which can be changed apart from this one.
        /// </summary>
        public object Clone() => MemberwiseClone();

        /// <summary>
        /// True when the value has moved away from the default.
        /// </summary>
        public bool IsEffectChanged()
        {
            return Math.Abs(Value - Default) > ChangeTolerance;
        }
    }
}
