/*
 * Builds a popup box outline from the PopupInfo's Width and Height, with a small triangular notch
 * on one edge. IsCornerAtTop picks the top or bottom edge for the notch, and
 * CornerHorizontalOffset sets the notch's distance from the right edge.
 */
using Common.Infrastructure.DataModels;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;


namespace Common.BlurPopup.Converters
{
    public class PopupInfoToPointsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            PopupInfo popupInfo = (PopupInfo)value;

            // A null value yields null, so no outline is produced.
            if (popupInfo == null)
                return null;

            if (popupInfo.IsCornerAtTop)
                return CornerAtTop(popupInfo);

            return CornerAtBottom(popupInfo);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        
        /// <summary>
        /// The box starts 7 units down so that the notch can rise to y 0. With Width 200 and
        /// CornerHorizontalOffset 20, the notch leaves the edge at x 180, peaks at (171, 0) and
        /// returns at x 162, and the last point repeats the first to close the shape.
        /// </summary>
        private PointCollection CornerAtTop(PopupInfo popupInfo)
        {
            PointCollection points = new PointCollection();
            points.Add(new Point(0.0, 7.0));
            points.Add(new Point(0.0, popupInfo.Height));
            points.Add(new Point(popupInfo.Width, popupInfo.Height));
            points.Add(new Point(popupInfo.Width, 7.0));
            points.Add(new Point(popupInfo.Width - popupInfo.CornerHorizontalOffset, 7.0));
            points.Add(new Point(popupInfo.Width - popupInfo.CornerHorizontalOffset - 9.0, 0.0));
            points.Add(new Point(popupInfo.Width - popupInfo.CornerHorizontalOffset - 18.0, 7.0));
            points.Add(new Point(0.0, 7.0));

            return points;
        }

        /// <summary>
        /// Here the box ends 8 units above Height and the notch hangs below it. With Width 200,
        /// Height 100 and CornerHorizontalOffset 20, the edge points run (180, 92), (170, 100),
        /// (160, 92).
        /// </summary>
        private PointCollection CornerAtBottom(PopupInfo popupInfo)
        {
            PointCollection points = new PointCollection();
            points.Add(new Point(0.0, 0.0));
            points.Add(new Point(popupInfo.Width, 0.0));
            points.Add(new Point(popupInfo.Width, popupInfo.Height - 8.0));
            points.Add(new Point(popupInfo.Width - popupInfo.CornerHorizontalOffset, popupInfo.Height - 8.0));
            points.Add(new Point(popupInfo.Width - popupInfo.CornerHorizontalOffset - 10.0, popupInfo.Height));
            points.Add(new Point(popupInfo.Width - popupInfo.CornerHorizontalOffset - 20.0, popupInfo.Height - 8.0));
            points.Add(new Point(popupInfo.Width - popupInfo.CornerHorizontalOffset - 20.0, popupInfo.Height - 8.0));
            points.Add(new Point(0.0, popupInfo.Height - 8.0));
            points.Add(new Point(0.0, 0.0));

            return points;
        }
    }
}
