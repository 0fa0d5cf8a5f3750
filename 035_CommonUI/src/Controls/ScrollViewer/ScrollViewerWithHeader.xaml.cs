/*
 * A user control that shows a header over scrolling content. It reports, through the read-only
 * IsContentScrolled property, whether the content has scrolled past a threshold. Each header size
 * change records the header's height. Each scroll change compares the vertical offset with that
 * height minus the fixed SmallHeaderHeight.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.UI.Controls.ScrollViewer
{
    /// <summary>
    /// Interaction logic for ScrollViewerWithHeader.xaml
    /// </summary>
    public partial class ScrollViewerWithHeader : UserControl
    {
        /// <summary>
        /// Last recorded header height; it is 0 until the first size change.
        /// </summary>
        private double _currentHeaderHeight;

        public double SmallHeaderHeight => 39;

        /// <summary>
        /// Shows if a content is scrolled down.
        /// </summary>
        public bool IsContentScrolled
        {
            get { return (bool)GetValue(IsContentScrolledProperty); }
            // Settable only through the key, so code outside the class hierarchy can read the
            // property but not write it.
            protected set { SetValue(IsContentScrolledPropertyKey, value); }
        }

        /// <summary>
        /// Holds a header text caption.
        /// </summary>
        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        /// <summary>
        /// Holds a header button content.
        /// </summary>
        public object HeaderButtonContent
        {
            get { return GetValue(HeaderButtonContentProperty); }
            set { SetValue(HeaderButtonContentProperty, value); }
        }

        /// <summary>
        /// Determines whather ScrollViewer should handle PreviewMouseWheelEvent. This property set to false for fix bug with web preview content.
        /// </summary>
        public bool HandlePreviewMouseWheel
        {
            get { return (bool)GetValue(HandlePreviewMouseWheelProperty); }
            set { SetValue(HandlePreviewMouseWheelProperty, value); }
        }

        /// <summary>
        /// Null metadata leaves the default value at false.
        /// </summary>
        public static readonly DependencyPropertyKey IsContentScrolledPropertyKey = DependencyProperty.RegisterReadOnly("IsContentScrolled", typeof(bool), typeof(ScrollViewerWithHeader), null);

        public static readonly DependencyProperty IsContentScrolledProperty = IsContentScrolledPropertyKey.DependencyProperty;

        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(ScrollViewerWithHeader), null);

        public static readonly DependencyProperty HeaderButtonContentProperty = DependencyProperty.Register("HeaderButtonContent", typeof(object), typeof(ScrollViewerWithHeader), null);

        public static readonly DependencyProperty HandlePreviewMouseWheelProperty = DependencyProperty.Register("HandlePreviewMouseWheel", typeof(bool), typeof(ScrollViewerWithHeader), new PropertyMetadata(false));

        public ScrollViewerWithHeader()
        {
            InitializeComponent();
        }

        private void ContentScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The sender is cast directly, so this handler must only be attached to a
            // ScrollViewer.
            System.Windows.Controls.ScrollViewer scrollViewer = (System.Windows.Controls.ScrollViewer)sender;
            // Example: with a header 120 high, the threshold is 81, so an offset of 90 sets
            // IsContentScrolled to true and an offset of 50 sets it to false. Before any header
            // size arrives, the threshold is -39, so every offset counts as scrolled.
            double scrollOffset = _currentHeaderHeight - SmallHeaderHeight;
            IsContentScrolled = scrollViewer.VerticalOffset > scrollOffset;
        }

        private void HeaderSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only the height is kept; the width is ignored.
            _currentHeaderHeight = e.NewSize.Height;
        }
    }
}
