/*
 * Code-behind for a WPF user control that adds one dependency property, ServiceIcon, so a parent
 * or style can supply any visual element for the XAML to display.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace Common.Sharing.Views
{
    /// <summary>
    ///     Interaction logic for UploadProgressView.xaml
    /// </summary>
    public partial class UploadProgressView : UserControl
    {
        /// <summary>
        ///     ServiceIcon Dependency Property
        /// </summary>
        public static readonly DependencyProperty ServiceIconProperty =
            DependencyProperty.Register(nameof(ServiceIcon), typeof(FrameworkElement), typeof(UploadProgressView),
                new UIPropertyMetadata(null));

        public UploadProgressView()
        {
            this.InitializeComponent();
        }

        #region ServiceIcon

        /// <summary>
        /// Typed CLR wrapper over ServiceIconProperty, which defaults to null; XAML bindings and
        /// styles set the dependency property directly, without calling this accessor.
        /// </summary>
        public FrameworkElement ServiceIcon
        {
            get => (FrameworkElement)this.GetValue(ServiceIconProperty);
            set => this.SetValue(ServiceIconProperty, value);
        }

        #endregion
    }
}
