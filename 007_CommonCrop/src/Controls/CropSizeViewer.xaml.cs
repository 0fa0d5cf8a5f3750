/*
 * Code-behind for a UserControl that exposes a width and a height as integer dependency properties
 * for its XAML to bind to.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.Crop.Controls
{
    /// <summary>
    /// Interaction logic for SizeViewer.xaml
    /// </summary>
    public partial class SizeViewer : UserControl
    {
        public int ViewWidth
        {
            get { return (int)GetValue(ViewWidthProperty); }
            set { SetValue(ViewWidthProperty, value); }
        }

        public int ViewHeight
        {
            get { return (int)GetValue(ViewHeightProperty); }
            set { SetValue(ViewHeightProperty, value); }
        }

        public SizeViewer()
        {
            InitializeComponent();
        }

        #region --Dependency Properties--

        /// <summary>
        /// Both properties are registered with a default of 1, so they read 1 until set or bound.
        /// SetValue with a non-int value throws.
        /// </summary>
        public static readonly DependencyProperty ViewWidthProperty = DependencyProperty.Register(
            "ViewWidth", typeof(int), typeof(SizeViewer), new UIPropertyMetadata(1));

        public static readonly DependencyProperty ViewHeightProperty = DependencyProperty.Register(
            "ViewHeight", typeof(int), typeof(SizeViewer), new UIPropertyMetadata(1));
        #endregion
    }
}
