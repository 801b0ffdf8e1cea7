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

        /// <summary>
        /// True when the value has moved away from the default.
        /// </summary>
        public bool IsEffectChanged()
        {
            return Math.Abs(Value - Default) > ChangeTolerance;
        }
    }
}
