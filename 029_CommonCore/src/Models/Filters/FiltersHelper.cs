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

        private const double PickerNeutralKelvin = 6500;
        private const double PickerMinKelvin = 2000;
        private const double PickerMaxKelvin = 50000;

        /// <summary>
        /// A colour temperature the picker measured, in Kelvin, on the temperature slider's
        /// -100..100 scale: daylight (6500 K) gives 0, and the slider's ends stand for 2000 K and
        /// 50000 K.
        /// </summary>
        public static double ConvertTemperatureForPickerToModel(float kelvin)
        {
            double value = ConverterNonLinearForRawToModel(kelvin, PickerNeutralKelvin, PickerMinKelvin, PickerMaxKelvin);
            return double.IsNaN(value) ? -100 : Math.Clamp(value, -100, 100);
        }
    }
}
