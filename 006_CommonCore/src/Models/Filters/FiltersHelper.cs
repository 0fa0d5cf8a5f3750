/*
 * Converts raw filter values onto a logarithmic model scale, assuming minValue < defaultVal <
 * maxValue.
 */
using System;

namespace Common.Core.Models.Filters
{
    public class FiltersHelper
    {
        public static double ConverterNonLinearForRawToModel(float miplValue, double defaultVal, double minValue, double maxValue)
        {
            // Maps minValue to -100, defaultVal to 0 and maxValue to 100. At maxValue the log
            // argument becomes (max-default)/(default-min), which equals the denominator's
            // argument.
            return 100 * Math.Log((miplValue - defaultVal) * (maxValue + minValue - 2 * defaultVal) / ((maxValue - defaultVal) * (defaultVal - minValue)) + 1) /
                   Math.Log((maxValue - defaultVal) / (defaultVal - minValue));
        }

        public static double ConvertTemperatureForPickerToModel(float miplValue)
        {
            // For temperature, 2000 gives -100, 6500 gives 0 and 25000 gives 100.
            return ConverterNonLinearForRawToModel(miplValue, 6500d, 2000d, 25000d);
        }

    }
}
