using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Common.MVVM.Converters
{
    /// <summary>
    /// Конвертирует прогресс в StrokeDashArray для круглого 30px прямоугольника.
    /// Values[0] — TotalSteps (int), Values[1] — CompletedSteps (int).
    ///
    /// Логика:
    /// - Если Completed=0 → невидимый штрих (нулевой штрих и длинный промежуток)
    /// - Если Completed=Total → пустой массив = сплошная линия по всему периметру
    /// - Иначе → штрих длиной в пройденную долю периметра и промежуток длиннее периметра;
    ///   длины задаются в единицах толщины обводки (StrokeThickness = 2px)
    /// </summary>
    public class ChecklistProgressDashArrayConverter : IMultiValueConverter
    {
        /// <summary>
        /// Values[0] is the total step count and Values[1] the completed count. Any other input
        /// yields an invisible dash pattern rather than an exception.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!ChecklistProgressMath.TryReadProgress(values, out int totalSteps, out int completedSteps))
                return new DoubleCollection { 0, 1000 }; // невидимый

            // Zero or negative totals would divide by zero below, so they are treated as "nothing
            // to draw".
            if (totalSteps <= 0)
                return new DoubleCollection { 0, 1000 }; // невидимый (некорректные данные)

            // The completed count is clamped to 0..total, so an over-count of 7 of 5 draws the
            // full outline instead of a dash longer than the perimeter.
            completedSteps = ChecklistProgressMath.ClampCompleted(totalSteps, completedSteps);

            if (completedSteps == 0)
                return new DoubleCollection { 0, 1000 }; // невидимый

            // StrokeDashArray lengths are multiples of StrokeThickness, so the perimeter in pixels
            // is halved for the 2px stroke. With a perimeter of about 113.13px and 3 of 6 steps
            // done, the dash is 113.13 * 0.5 / 2 ≈ 28.27 units.
            if (completedSteps == totalSteps)
                return new DoubleCollection();          // пустой массив = сплошная линия

            double perimeter = ChecklistProgressMath.GetPerimeterPx();
            double dotSize = (double)completedSteps / totalSteps;

            double dot = perimeter * dotSize / 2;  // длина штриха в единицах толщины обводки
            // The gap is 5 perimeters (about 565.7 units), so the second dash never starts within
            // one lap.
            double space = perimeter / 2.0 * 10;     // промежуток длиннее периметра, чтобы штрих не повторялся

            return new DoubleCollection { dot, space };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }

    /// <summary>
    /// These constants must match the button in XAML. A different size, thickness or radius puts
    /// the dash out of step with the drawn outline.
    /// </summary>
    internal static class ChecklistProgressMath
    {
        internal const double ButtonSizePx = 32.0;
        internal const double StrokeThicknessPx = 2.0;
        internal const double CornerRadiusPx = 4.0;

        internal static bool TryReadProgress(object?[]? values, out int totalSteps, out int completedSteps)
        {
            totalSteps = 0;
            completedSteps = 0;

            if (values == null || values.Length < 2)
                return false;

            // Values that are not int or double, such as an unset binding, read as 0. That makes
            // the dash invisible, not an error.
            totalSteps = ToInt(values[0]);
            completedSteps = ToInt(values[1]);
            return true;
        }

        internal static int ClampCompleted(int totalSteps, int completedSteps)
            => Math.Clamp(completedSteps, 0, Math.Max(0, totalSteps));

        /// <summary>
        /// rx/ry — эллипс по углам. Периметр = 4*(S - 2r) + 2πr
        ///
        /// Используем упрощенные единицы длин: 30px: периметр = 4*(30 - 2r) + 2πr, далее: 120 - 8r + 2πr
        /// </summary>
        internal static double GetPerimeterPx()
        {
            // The stroke is centred on the edge, so the path runs one half-thickness inside on
            // each side: 32 - 2 = 30px. With radius 4, each side is 30 - 8 = 22px, giving 4 * 22 +
            // 2π * 4 ≈ 113.13px.
            double centerlineSize = GetCenterlineSizePx();
            double cornerRadius = GetCornerRadiusPx();
            double straightSegment = Math.Max(0, centerlineSize - 2 * cornerRadius);
            double arcsLength = 2 * Math.PI * cornerRadius;

            return 4 * straightSegment + arcsLength;
        }

        /// <summary>
        /// Смещение штриха в единицах толщины обводки, чтобы он начинался от центра верхней кромки.
        /// </summary>
        internal static double GetTopCenterOffsetUnits()
        {
            double centerlineSize = GetCenterlineSizePx();
            double cornerRadius = GetCornerRadiusPx();
            // This is a quarter arc (π/2 * 4 ≈ 6.28) plus half the top edge (11), about 17.28px.
            // Halved into stroke units and negated, that gives about -8.64, which shifts the dash
            // start back to the top centre.
            double topArcLength = 0.5 * Math.PI * cornerRadius;
            double topStraightLength = Math.Max(0, centerlineSize - 2 * cornerRadius);

            return -((topArcLength + topStraightLength / 2.0) / 2.0);
        }

        private static double GetCenterlineSizePx()
            => Math.Max(0, ButtonSizePx - StrokeThicknessPx);

        private static double GetCornerRadiusPx()
        {
            double centerlineSize = GetCenterlineSizePx();
            // The radius is capped at half the centreline size, so the straight segments never go
            // negative.
            return Math.Max(0, Math.Min(CornerRadiusPx, centerlineSize / 2.0));
        }

        private static int ToInt(object? value)
            => value switch
            {
                int i => i,
                double d => (int)Math.Round(d),
                _ => 0
            };
    }
}
