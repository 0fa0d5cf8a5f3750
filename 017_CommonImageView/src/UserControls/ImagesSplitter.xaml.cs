/*
 * A WPF user control that stores settings and ICommand values for a splitter between images and
 * computes one value itself, DummyLineWidth. Apart from the constructor, its only logic is the
 * Line_SizeChanged handler. Whenever a Line in the control's layout changes size, that handler
 * sets DummyLineWidth to the line's rendered width, plus half the rendered width of the
 * GridSplitter element, minus the constant MagicNumber. The command properties have no callbacks,
 * and this code-behind only stores them and never invokes them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace Common.ImageView.UserControls
{
    /// <summary>
    /// Interaction logic for ImagesSplitter.xaml
    /// </summary>
    public partial class ImagesSplitter : UserControl
    {
        /// <summary>
        /// Fixed value 3, subtracted in Line_SizeChanged; changing it shifts DummyLineWidth by the
        /// same amount for every line size.
        /// </summary>
        private const int MagicNumber = 3;
        #region properties

        /// <summary>
        /// Defaults to false; the class stores the value and applies no callback or coercion to it.
        /// </summary>
        public static readonly DependencyProperty SplitterImageIsVisibleProperty =
            DependencyProperty.Register(
                "SplitterImageIsVisible",
                typeof(bool),
                typeof(ImagesSplitter),
                new UIPropertyMetadata(false));

        /// <summary>
        /// ToolbarWidth, ControlWidth and ControlHeight all default to 0.0 and have no change
        /// callback, so setting them triggers no recomputation here.
        /// </summary>
        public static readonly DependencyProperty ToolbarWidthProperty =
            DependencyProperty.Register(
                "ToolbarWidth",
                typeof(double),
                typeof(ImagesSplitter),
                new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty ControlWidthProperty =
            DependencyProperty.Register(
                "ControlWidth",
                typeof(double),
                typeof(ImagesSplitter),
                new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty ControlHeightProperty =
            DependencyProperty.Register(
                "ControlHeight",
                typeof(double),
                typeof(ImagesSplitter),
                new UIPropertyMetadata(0.0));

        /// <summary>
        /// Every command property is registered without metadata, so each starts as null and no
        /// callback runs when one is assigned; code that executes one must allow for null.
        /// </summary>
        public static readonly DependencyProperty PreviewMouseDoubleClickCommandProperty =
            DependencyProperty.Register(
                "PreviewMouseDoubleClickCommand",
                typeof(ICommand),
                typeof(ImagesSplitter));

        public static readonly DependencyProperty MouseLeftButtonDownCommandProperty =
            DependencyProperty.Register(
                "MouseLeftButtonDownCommand",
                typeof(ICommand),
                typeof(ImagesSplitter));

        public static readonly DependencyProperty PreviewMouseLeftButtonDownCommandProperty =
            DependencyProperty.Register(
                "PreviewMouseLeftButtonDownCommand",
                typeof(ICommand),
                typeof(ImagesSplitter));

        public static readonly DependencyProperty MouseLeftButtonUpCommandProperty =
            DependencyProperty.Register(
                "MouseLeftButtonUpCommand",
                typeof(ICommand),
                typeof(ImagesSplitter));

        public static readonly DependencyProperty MouseMoveCommandProperty =
            DependencyProperty.Register(
                "MouseMoveCommand",
                typeof(ICommand),
                typeof(ImagesSplitter));

        public static readonly DependencyProperty MouseEnterCommandProperty =
            DependencyProperty.Register(
                "MouseEnterCommand",
                typeof(ICommand),
                typeof(ImagesSplitter));

        public static readonly DependencyProperty MouseLeaveCommandProperty =
            DependencyProperty.Register(
                "MouseLeaveCommand",
                typeof(ICommand),
                typeof(ImagesSplitter));

        /// <summary>
        /// Within this class only Line_SizeChanged writes this value, so a value set from outside
        /// is replaced the next time the line resizes.
        /// </summary>
        public static readonly DependencyProperty DummyLineWidthProperty =
            DependencyProperty.Register(
                "DummyLineWidth",
                typeof(double),
                typeof(ImagesSplitter),
                new UIPropertyMetadata(0.0));

        public bool SplitterImageIsVisible
        {
            get { return (bool)GetValue(SplitterImageIsVisibleProperty); }
            set { SetValue(SplitterImageIsVisibleProperty, value); }
        }

        public double ToolbarWidth
        {
            get { return (double)GetValue(ToolbarWidthProperty); }
            set { SetValue(ToolbarWidthProperty, value); }
        }

        public double ControlWidth
        {
            get { return (double)GetValue(ControlWidthProperty); }
            set { SetValue(ControlWidthProperty, value); }
        }

        public double ControlHeight
        {
            get { return (double)GetValue(ControlHeightProperty); }
            set { SetValue(ControlHeightProperty, value); }
        }

        public double DummyLineWidth
        {
            get { return (double)GetValue(DummyLineWidthProperty); }
            set { SetValue(DummyLineWidthProperty, value); }
        }

        public ICommand PreviewMouseDoubleClickCommand
        {
            get { return (ICommand)GetValue(PreviewMouseDoubleClickCommandProperty); }
            set { SetValue(PreviewMouseDoubleClickCommandProperty, value); }
        }

        public ICommand MouseLeftButtonDownCommand
        {
            get { return (ICommand)GetValue(MouseLeftButtonDownCommandProperty); }
            set { SetValue(MouseLeftButtonDownCommandProperty, value); }
        }

        public ICommand PreviewMouseLeftButtonDownCommand
        {
            get { return (ICommand)GetValue(PreviewMouseLeftButtonDownCommandProperty); }
            set { SetValue(PreviewMouseLeftButtonDownCommandProperty, value); }
        }

        public ICommand MouseLeftButtonUpCommand
        {
            get { return (ICommand)GetValue(MouseLeftButtonUpCommandProperty); }
            set { SetValue(MouseLeftButtonUpCommandProperty, value); }
        }

        public ICommand MouseMoveCommand
        {
            get { return (ICommand)GetValue(MouseMoveCommandProperty); }
            set { SetValue(MouseMoveCommandProperty, value); }
        }

        public ICommand MouseEnterCommand
        {
            get { return (ICommand)GetValue(MouseEnterCommandProperty); }
            set { SetValue(MouseEnterCommandProperty, value); }
        }

        public ICommand MouseLeaveCommand
        {
            get { return (ICommand)GetValue(MouseLeaveCommandProperty); }
            set { SetValue(MouseLeaveCommandProperty, value); }
        }

        #endregion properties

        #region constructors

        /// <summary>
        /// InitializeComponent creates the GridSplitter element that Line_SizeChanged reads, so
        /// that handler relies on it having run.
        /// </summary>
        public ImagesSplitter()
        {
            InitializeComponent();
        }

        #endregion constructors

        #region methods

        #region events

        private void Line_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The handler may be attached to any element; the cast yields null for anything that
            // is not a Line, and the check then leaves DummyLineWidth unchanged.
            var line = sender as Line;
            if (line != null)
            {
                // Uses ActualWidth, the size after layout, not the requested Width; the line and
                // GridSplitter widths are both read at the moment this event fires.
                DummyLineWidth = line.ActualWidth + (GridSplitter.ActualWidth / 2) - MagicNumber;
            }
        }

        #endregion events

        #endregion methods
    }
}
