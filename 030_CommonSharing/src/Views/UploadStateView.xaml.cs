/*
 * Code-behind for a WPF user control with one dependency property, ServiceIcon, through which a
 * host or template can place any visual element into the XAML layout.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace Common.Sharing.Views
{
    /// <summary>
    ///     Interaction logic for UploadStateView.xaml
    /// </summary>
    public partial class UploadStateView : UserControl
    {
        /// <summary>
        ///     ServiceIcon Dependency Property
        /// </summary>
        public static readonly DependencyProperty ServiceIconProperty =
            DependencyProperty.Register(nameof(ServiceIcon), typeof(FrameworkElement), typeof(UploadStateView),
                new UIPropertyMetadata(null));

        public UploadStateView()
        {
            this.InitializeComponent();
        }

        #region ServiceIcon

        /// <summary>
        /// Typed wrapper over ServiceIconProperty, which is null until set; bindings and styles
        /// write to the dependency property itself and skip this setter.
        /// </summary>
        public FrameworkElement ServiceIcon
        {
            get => (FrameworkElement)this.GetValue(ServiceIconProperty);
            set => this.SetValue(ServiceIconProperty, value);
        }

        #endregion
    }
}
