/*
 * Converts between a quality value in the 20 to 100 range and a slider position in the 0 to 100
 * range by linear interpolation, for WPF bindings. Convert maps quality to slider and ConvertBack
 * maps slider to quality, so the two undo each other.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.ExportDialog.Converters
{
    public class SliderValueToQualityConverter : IValueConverter
    {
        #region private

        private readonly double _minQualityValue = 20;
        private readonly double _maxQualityValue = 100;
        /// <summary>
        /// Never assigned, so it keeps its default of 0 and the slider range runs from 0 to 100.
        /// </summary>
        private double _minInputValue;
        private readonly double _maxInputValue = 100;

        #endregion
        
        #region IValueConverter
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {            
            // The cast needs a boxed double; a value of any other type throws
            // InvalidCastException.
            return map((double)value, _minQualityValue, _maxQualityValue, _minInputValue, _maxInputValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {            
            return map((double)value, _minInputValue, _maxInputValue, _minQualityValue, _maxQualityValue);
        }
        #endregion

        #region ctor
        public SliderValueToQualityConverter()
        {            
        }
        #endregion

        #region private
        private double map(double value, double in_min, double in_max, double out_min, double out_max)
        {
            // Linear rescale. Example: quality 60 gives (60 - 20) * (100 - 0) / (100 - 20) + 0 =
            // 50, and mapping 50 back gives 60.
            return (value - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
        }
        #endregion
    }
}
