/*
 * Multiplies every double among the multi-binding values. Other items, including boxed ints and
 * unset values, are skipped, and with no doubles the result is 1; for example 2.0, "x" and 3.0
 * give 6.0. Converting back is not supported and throws.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Common.UI.Controls
{
	public class MultiplyConverter : IMultiValueConverter
	{
		#region Implementation of IMultiValueConverter

		public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
		{
			double product = 1;
			foreach ( double s in values.OfType<double>() )
			{
				product *= s;
			}
			return product;
		}

		public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
