/*
 * Maps a BrushModeEnum to a bool and back for WPF bindings, so a control reads as checked when the
 * bound mode equals its ConverterParameter.
 */
using MiplWrapper;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.DodgeBurn.Converters
{
    public class BrushModeToBoolConverter : IValueConverter
    {
        #region Методы

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (BrushModeEnum)parameter == (BrushModeEnum)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unchecking a control yields null rather than a mode, and only a checked control
            // sends its parameter back as the new mode.
            if (!(bool)value)
                return null;
            return parameter;
        }

        #endregion
    }
}
