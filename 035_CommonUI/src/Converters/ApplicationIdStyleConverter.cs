/*
 * Picks a style according to the running application rather than the bound value, falling back to
 * DefaultStyle.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using System;
using System.Globalization;
using System.Windows;

namespace Common.UI.Converters
{
    public class ApplicationIdStyleConverter : System.Windows.Data.IValueConverter
    {
        public Style L5Style { get; set; }
        
        public Style L4Style { get; set; }
        
        public Style DefaultStyle { get; set; }

        /// <summary>
        /// Read once when the type initializes, so every conversion in the process uses the same
        /// application ID.
        /// </summary>
        private static readonly ApplicationIDEnum CurrentApp = ApplicationHelper.AppInfo.ApplicationID;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Style resultStyle = CurrentApp switch
            {
                ApplicationIDEnum.MiplL4 => L4Style,
                ApplicationIDEnum.MiplL5 => L5Style,
                _ => default,
            };

            // This also covers an L4 or L5 app whose style property was left null: for example,
            // MiplL4 with L4Style unset yields DefaultStyle.
            return resultStyle ?? DefaultStyle;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
