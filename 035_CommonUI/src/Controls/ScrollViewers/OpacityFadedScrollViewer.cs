/*
 * Fades the content edges of an inertia scroll viewer according to how far the content can still
 * scroll in each direction. When the template is applied, a 3×3 grid of gradient strips around an
 * opaque center is built and set, through a visual brush, as the opacity mask of the template's
 * content container. Size changes keep the grid as large as the viewer, and each scroll change
 * resizes the four edge strips, so an edge with nothing left to scroll toward shows no fade.
 */
#nullable enable

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Common.UI.Controls.ScrollViewers
{
    public class OpacityFadedScrollViewer : InertedScrollViewer
    {
        /// <summary>
        /// Name of the template part that receives the mask; if the template has no element by this
        /// name, no opacity mask is set.
        /// </summary>
        private const string ContentPresenter = "PART_ScrollContentPresenterContainer";

        public static readonly DependencyProperty HandlePreviewMouseWheelProperty =
            DependencyProperty.Register("HandlePreviewMouseWheel", typeof(bool), typeof(OpacityFadedScrollViewer),
                new PropertyMetadata(false));

        /// <summary>
        /// Mask layout: the outer Auto columns and rows take their size from the edge strips and
        /// the Star middle cell holds the opaque center, so a thicker strip shrinks the fully
        /// visible area.
        /// </summary>
        private Grid? _rootMaskGrid;
        private Rectangle? _leftRect;
        private Rectangle? _rightRect;
        private Rectangle? _topRect;
        private Rectangle? _bottomRect;

        /// <summary>
        /// Preview Mouse Wheel Event 처리 여부
        /// </summary>
        public bool HandlePreviewMouseWheel
        {
            get => (bool)GetValue(HandlePreviewMouseWheelProperty);
            set => SetValue(HandlePreviewMouseWheelProperty, value);
        }

        /// <summary>
        /// 가장 자리 Fade 영역의 Thickness 의 초기값
        /// </summary>
        public double MaxFadeThickness { get; set; } = 40;

        /// <summary>
        /// Fade 영역의 Speed 배율
        /// </summary>
        public double FadeSpeedRatio { get; set; } = 1;

        public OpacityFadedScrollViewer()
        {
            ScrollChanged += OnScrollChanged;
            SizeChanged += OpacityFadedScrollViewer_SizeChanged;
        }

        /// <summary>
        /// Template 처리
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Init and Add Mask Grid Controls
            _rootMaskGrid = new Grid() { SnapsToDevicePixels = true };
            _rootMaskGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            _rootMaskGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            _rootMaskGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

            _rootMaskGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            _rootMaskGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            _rootMaskGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

            // Alpha 0 at offset 0 and alpha 255 at offset 1; each edge brush below starts at the
            // viewer's outer edge, so content is transparent at the border and turns opaque toward
            // the center.
            var startStop = new GradientStop { Color = Color.FromArgb(0, 0, 0, 0), Offset = 0.0 };
            var endStop = new GradientStop { Color = Color.FromArgb(255, 0, 0, 0), Offset = 1 };

            var leftGradientBrush = new LinearGradientBrush { StartPoint = new Point(0, 0), EndPoint = new Point(1, 0) };
            leftGradientBrush.GradientStops.Add(startStop);
            leftGradientBrush.GradientStops.Add(endStop);
            _leftRect = new Rectangle() { Fill = leftGradientBrush };
            Grid.SetColumn(_leftRect, 0);
            Grid.SetRow(_leftRect, 1);
            _rootMaskGrid.Children.Add(_leftRect);

            var rightGradientBrush = new LinearGradientBrush { StartPoint = new Point(1, 0), EndPoint = new Point(0, 0) };
            rightGradientBrush.GradientStops.Add(startStop);
            rightGradientBrush.GradientStops.Add(endStop);

            _rightRect = new Rectangle() { Fill = rightGradientBrush };
            Grid.SetColumn(_rightRect, 2);
            Grid.SetRow(_rightRect, 1);
            _rootMaskGrid.Children.Add(_rightRect);

            var topGradientBrush = new LinearGradientBrush { StartPoint = new Point(0, 0), EndPoint = new Point(0, 1) };
            topGradientBrush.GradientStops.Add(startStop);
            topGradientBrush.GradientStops.Add(endStop);
            _topRect = new Rectangle() { Fill = topGradientBrush };
            Grid.SetColumn(_topRect, 1);
            Grid.SetRow(_topRect, 0);
            _rootMaskGrid.Children.Add(_topRect);

            var bottomGradientBrush = new LinearGradientBrush { StartPoint = new Point(0, 1), EndPoint = new Point(0, 0) };
            bottomGradientBrush.GradientStops.Add(startStop);
            bottomGradientBrush.GradientStops.Add(endStop);
            _bottomRect = new Rectangle() { Fill = bottomGradientBrush };
            Grid.SetColumn(_bottomRect, 1);
            Grid.SetRow(_bottomRect, 2);
            _rootMaskGrid.Children.Add(_bottomRect);

            // Solid black in an opacity mask leaves the content fully opaque; the corner cells
            // hold nothing, so where a horizontal and a vertical strip both have size, the corner
            // content is masked out.
            var mainRect = new Rectangle { Fill = Brushes.Black };
            Grid.SetColumn(mainRect, 1);
            Grid.SetRow(mainRect, 1);
            _rootMaskGrid.Children.Add(mainRect);

            // Stretch.None paints the grid at its own size instead of scaling it, which is why
            // SizeChanged sets the grid's Width and Height to the viewer's size.
            var b = new VisualBrush { Visual = _rootMaskGrid, Stretch = Stretch.None };

            if (Template.FindName(ContentPresenter, this) is UIElement presenter)
                presenter.OpacityMask = b;
        }

        /// <summary>
        /// 스크롤 뷰어의 크기가 변경될 때, 마스크 그리드도 변경되도록 처리 
        /// </summary>
        private void OpacityFadedScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _rootMaskGrid!.Width = e.NewSize.Width;
            _rootMaskGrid.Height = e.NewSize.Height;
        }

        /// <summary>
        /// 스크롤 영역 변경 시, offset에 따른 가장자리 영역 Thickness 변경 처리
        /// </summary>
        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Each strip is as thick as the distance left to scroll on its side, capped by
            // GetOffset and then scaled. Example with MaxFadeThickness 40, FadeSpeedRatio 1,
            // ScrollableHeight 300 and VerticalOffset 15: top is 15 and bottom is min(285, 40) =
            // 40; at offset 0 the top has no fade.
            _topRect!.Height = GetOffset(VerticalOffset) * FadeSpeedRatio;
            _bottomRect!.Height = GetOffset(ScrollableHeight - VerticalOffset) * FadeSpeedRatio;
            _leftRect!.Width = GetOffset(HorizontalOffset) * FadeSpeedRatio;
            _rightRect!.Width = GetOffset(ScrollableWidth - HorizontalOffset) * FadeSpeedRatio;
        }

        /// <summary>
        /// 현재 offset에 따라 지정된 MaxFadeThickness 보다 작을 경우 0, MaxFadeThickness 보다 큰 경우 MaxFadeThickness 로 처리
        /// offset에 따라서 MaxFadeThickness 범위 내에서 fade effect 사이즈가 점점 커지도록 처리
        /// </summary>
        private double GetOffset(double offset)
        {
            // Clamps to the range 0 to MaxFadeThickness: with the default, 55 becomes 40, -3
            // becomes 0, and 12 stays 12.
            var nextThickness = offset;

            if (offset > MaxFadeThickness)
                nextThickness = MaxFadeThickness;
            else if (offset < 0)
                nextThickness = 0;

            return nextThickness;
        }
    }
}
