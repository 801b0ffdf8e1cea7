using System;

namespace Common.Core.Models.Filters
{
    public static class FiltersHelper
    {
        /// <summary>
        /// Maps an engine value on a nonlinear RAW curve (a colour temperature in Kelvin, say) back
        /// to the model range -100..100: minValue gives -100, defaultVal 0 and maxValue 100. It is
        /// the inverse of the curve the effects parser sends to the engine.
        /// </summary>
        public static double ConverterNonLinearForRawToModel(float miplValue, double defaultVal, double minValue, double maxValue)
        {
            double scale = (maxValue - defaultVal) * (defaultVal - minValue) / (maxValue + minValue - 2 * defaultVal);
            double ratio = (maxValue - defaultVal) / (defaultVal - minValue);
            return 100 * Math.Log((miplValue - defaultVal) / scale + 1) / Math.Log(ratio);
        }
    }
}
