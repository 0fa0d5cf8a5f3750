using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.SetOrientation.Converters
{
    /// <summary>
    /// Преобразователь значения слайдера в настоящее число для MIPL.
    /// </summary>
    public class SliderLinearValueToMiplConverter : IValueConverter
    {
        /// <summary>
        /// Конвертировать из слайдерного в MIPL.
        /// </summary>
        /// <param name="value">Преобразовываемое значение.</param>
        /// <param name="targetType">Тип, в который необходимо преобразовать значение.</param>
        /// <param name="parameter">Дополнительный параметр преобразования.</param>
        /// <param name="culture">Используемый язык.</param>
        /// <returns>Результат преобразования.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Core units are hundredths of the slider value, so 0.25 becomes 25. The value must be
            // a boxed double, otherwise the cast throws. This matches ToMipl for shifts, and
            // ConvertBack divides by 100 to restore the slider value.
            return (double)value * 100;
        }

        /// <summary>
        /// Конвертировать обратно из MIPL в слайдерное.
        /// </summary>
        /// <param name="value">Преобразовываемое значение.</param>
        /// <param name="targetType">Тип, в который необходимо преобразовать значение.</param>
        /// <param name="parameter">Дополнительный параметр преобразования.</param>
        /// <param name="culture">Используемый язык.</param>
        /// <returns>Результат преобразования.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)value / 100;
        }
    }
}
