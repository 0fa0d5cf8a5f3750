/*
 * Loads its markup and exposes FeatherDensityVisibility, a Visibility dependency property for that
 * markup or a parent to set; nothing in this code-behind reads it.
 */
namespace Common.UserControls.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for MaskPopOverView.xaml
    /// </summary>
    public partial class MaskPopOverView : UserControl
    {
      /// <summary>
      /// Defaults to Visible, and the metadata has no change callback, so a new value only reaches
      /// whatever binds to it.
      /// </summary>
      public static readonly DependencyProperty FeatherDensityVisibilityProperty = DependencyProperty.Register(nameof(FeatherDensityVisibility), typeof(Visibility), typeof(MaskPopOverView), new FrameworkPropertyMetadata(Visibility.Visible));

      public MaskPopOverView()
        {
            InitializeComponent();
        }

        public Visibility FeatherDensityVisibility
        {
            get { return (Visibility)GetValue(FeatherDensityVisibilityProperty); }
            set { SetValue(FeatherDensityVisibilityProperty, value); }
        }
    }
}
