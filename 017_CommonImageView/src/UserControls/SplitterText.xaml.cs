/*
 * A user control whose code-behind builds its content through InitializeComponent and exposes
 * BlurContainer, a dependency property that stores a UIElement reference, null by default, with no
 * change callback and no other logic reading it here.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.ImageView.UserControls
{
    /// <summary>
    /// Interaction logic for SplitterText.xaml
    /// </summary>
    public partial class SplitterText : UserControl
    {
        #region Properties/Fields

        public static readonly DependencyProperty BlurContainerProperty =
            DependencyProperty.Register(
                "BlurContainer",
                typeof(UIElement),
                typeof(SplitterText),
                new UIPropertyMetadata(null));

        public UIElement BlurContainer
        {
            get { return (UIElement)GetValue(BlurContainerProperty); }
            set { SetValue(BlurContainerProperty, value); }
        }

        #endregion Properties/Fields

        #region Constructors

        public SplitterText()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
