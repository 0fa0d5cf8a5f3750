/*
 * A WPF user control that carries an image view's state as dependency properties (processed and
 * original bitmaps, visibility flags, zoom mode, scale, rotation, image size, zoom position and
 * DummyLineWidth) and derives one value, VisibleImageWidth. CalculateVisibleImageWidth recomputes
 * that value whenever Scale changes and whenever the ViewboxOriginal or ImagesGrid layout elements
 * change size. In ActualSize mode the value is the scaled image width, capped at the grid's width;
 * in every other mode it is the Viewbox's rendered width. Changing ZoomMode or ImageWidth alone
 * does not recompute it; the next Scale change or resize does.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Enums;

namespace Common.ImageView.UserControls
{
    /// <summary>
    /// Interaction logic for FitToScreenImages.xaml
    /// </summary>
    public partial class FitToScreenImages : UserControl
    {
        #region Properties and fields

        public static readonly DependencyProperty ImageIsVisibleProperty =
            DependencyProperty.Register(
                "ImageIsVisible",
                typeof(bool),
                typeof(FitToScreenImages),
                new UIPropertyMetadata(false));

        public static readonly DependencyProperty OriginalImageIsVisibleProperty =
            DependencyProperty.Register(
                "OriginalImageIsVisible",
                typeof(bool),
                typeof(FitToScreenImages),
                new UIPropertyMetadata(false));

        public static readonly DependencyProperty SplitterImageIsVisibleProperty =
            DependencyProperty.Register(
                "SplitterImageIsVisible",
                typeof(bool),
                typeof(FitToScreenImages),
                new UIPropertyMetadata(false));

        /// <summary>
        /// Defaults to FitToScreen, so until a caller sets another mode CalculateVisibleImageWidth
        /// takes its default branch and reports the Viewbox width.
        /// </summary>
        public static readonly DependencyProperty ZoomModeProperty =
            DependencyProperty.Register(
                "ZoomMode",
                typeof(ZoomModeEnum),
                typeof(FitToScreenImages),
                new UIPropertyMetadata(ZoomModeEnum.FitToScreen));

        /// <summary>
        /// The metadata supplies only a change callback and no default, so Scale starts at 0.0; in
        /// ActualSize mode that makes the computed visible width 0 until a real scale is set.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register(
                "Scale", 
                typeof(double), 
                typeof(FitToScreenImages),
                new UIPropertyMetadata(OnScalePropertyChanged));

        /// <summary>
        /// Registered without metadata, so Rotate defaults to 0.0 and has no change callback;
        /// rotating does not recompute VisibleImageWidth.
        /// </summary>
        public static readonly DependencyProperty RotateProperty =
            DependencyProperty.Register(
                "Rotate",
                typeof(double),
                typeof(FitToScreenImages));

        /// <summary>
        /// Only the ActualSize branch of CalculateVisibleImageWidth reads this value, multiplying
        /// it by Scale; no computation in this class uses ImageHeight.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty =
            DependencyProperty.Register(
                "ImageWidth",
                typeof(double),
                typeof(FitToScreenImages),
                new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.Register(
                "ImageHeight",
                typeof(double),
                typeof(FitToScreenImages),
                new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register(
                "Image", 
                typeof(BitmapSource),
                typeof(FitToScreenImages),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty OriginalImageProperty =
            DependencyProperty.Register(
                "OriginalImage", 
                typeof(BitmapSource),
                typeof(FitToScreenImages),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty ZoomPositionProperty =
            DependencyProperty.Register(
                "ZoomPosition",
                typeof(Point),
                typeof(FitToScreenImages),
                new UIPropertyMetadata(new Point(0.0, 0.0)));

        public static readonly DependencyProperty DummyLineWidthProperty =
            DependencyProperty.Register(
                "DummyLineWidth",
                typeof(double),
                typeof(FitToScreenImages),
                new UIPropertyMetadata(0.0));

        /// <summary>
        /// Derived by CalculateVisibleImageWidth and overwritten on every Scale change and size
        /// change, so a value set from outside lasts only until the next of those events.
        /// </summary>
        public static readonly DependencyProperty VisibleImageWidthProperty =
            DependencyProperty.Register(
                "VisibleImageWidth",
                typeof(double),
                typeof(FitToScreenImages),
                new UIPropertyMetadata(0.0));

        public bool ImageIsVisible
        {
            get { return (bool)GetValue(ImageIsVisibleProperty); }
            set { SetValue(ImageIsVisibleProperty, value); }
        }

        public bool OriginalImageIsVisible
        {
            get { return (bool)GetValue(OriginalImageIsVisibleProperty); }
            set { SetValue(OriginalImageIsVisibleProperty, value); }
        }

        public bool SplitterImageIsVisible
        {
            get { return (bool)GetValue(SplitterImageIsVisibleProperty); }
            set { SetValue(SplitterImageIsVisibleProperty, value); }
        }

        public ZoomModeEnum ZoomMode
        {
            get { return (ZoomModeEnum)GetValue(ZoomModeProperty); }
            set { SetValue(ZoomModeProperty, value); }
        }

        public double VisibleImageWidth
        {
            get { return (double)GetValue(VisibleImageWidthProperty); }
            set { SetValue(VisibleImageWidthProperty, value); }
        }

        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        public BitmapSource Image
        {
            get { return (BitmapSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public BitmapSource OriginalImage
        {
            get { return (BitmapSource)GetValue(OriginalImageProperty); }
            set { SetValue(OriginalImageProperty, value); }
        }

        public Point ZoomPosition
        {
            get { return (Point)GetValue(ZoomPositionProperty); }
            set { SetValue(ZoomPositionProperty, value); }
        }

        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }
        public double Rotate
        {
            get { return (double)GetValue(RotateProperty); }
            set { SetValue(RotateProperty, value); }
        }
        public double DummyLineWidth
        {
            get { return (double)GetValue(DummyLineWidthProperty); }
            set { SetValue(DummyLineWidthProperty, value); }
        }

        #endregion Properties and fields

        #region Constructors

        /// <summary>
        /// InitializeComponent creates ImagesGrid and ViewboxOriginal, which the size handlers and
        /// CalculateVisibleImageWidth read, so it has to run before any of them.
        /// </summary>
        public FitToScreenImages()
        {
            InitializeComponent();
        }
        #endregion Constructors

        #region Events

        /// <summary>
        /// Property-changed callbacks are static, so the instance is reached by casting d; the new
        /// scale is read back through the Scale property inside CalculateVisibleImageWidth, not
        /// taken from e.
        /// </summary>
        private static void OnScalePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as FitToScreenImages).VisibleImageWidth = (d as FitToScreenImages).CalculateVisibleImageWidth();
        }

        /// <summary>
        /// Keeps the derived width in step with the Viewbox, whose ActualWidth is the result in
        /// every mode except ActualSize.
        /// </summary>
        private void ViewboxOriginal_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            VisibleImageWidth = CalculateVisibleImageWidth();
        }

        /// <summary>
        /// In ActualSize mode the grid's width is the cap, so resizing the grid can change the
        /// result even when Scale stays the same.
        /// </summary>
        private void ImagesGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            VisibleImageWidth = CalculateVisibleImageWidth();
        }

        private double CalculateVisibleImageWidth()
        {
            switch (ZoomMode)
            {
                // Example: ImageWidth 800 and Scale 0.5 give 400, and with a 600-wide grid 400 <
                // 600, so 400 is returned; with Scale 1.0 the product 800 is at least 600, so the
                // grid width 600 is returned instead, and the result never exceeds the grid width.
                case ZoomModeEnum.ActualSize:
                    if ((ImageWidth * Scale) >= ImagesGrid.ActualWidth)
                    {
                        return ImagesGrid.ActualWidth;
                    }
                    return ImageWidth * Scale;
                // Covers FitToScreen and every other ZoomModeEnum value by returning the Viewbox's
                // rendered width unchanged; before the first layout pass that width is 0.
                default:
                    return ViewboxOriginal.ActualWidth;
            }
        }

        #endregion
    }
}
