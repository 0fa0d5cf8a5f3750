/*
 * Computes the horizontal position for a popup: it finds the element named in the PopupInfo and
 * the element named MainGrid under the main window, and converts the target's top-left corner into
 * MainGrid coordinates. It then subtracts the popup's HorizontalOffset.
 */
using Common.Infrastructure.DataModels;
using Common.MVVM.Helper;
using System;
using System.Windows;
using System.Windows.Data;

namespace Common.BlurPopup.Converters
{
    public class HorizontalOffsetConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            PopupInfo popupInfo = (PopupInfo)value;

            if (popupInfo == null)
                return 0.0;

            //PopupInfo의 UIElementName에 해당하는 UIElement 찾기
            FrameworkElement target = UIHelper.FindChild(Application.Current.MainWindow, popupInfo.UIElementName);
            FrameworkElement parent = UIHelper.FindChild(Application.Current.MainWindow, "MainGrid");

            // If either lookup fails, the position falls back to 0.0 instead of throwing.
            if (parent == null || target == null)
                return 0.0;
            
            Point point = target.TranslatePoint(new Point(), parent);

            // For example, a target origin at x 300 in MainGrid with HorizontalOffset 50 gives
            // 250.
            return point.X - popupInfo.HorizontalOffset;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
