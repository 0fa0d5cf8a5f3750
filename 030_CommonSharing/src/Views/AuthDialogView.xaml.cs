/*
 * Code-behind for a WPF user control; all of its layout and behavior come from the paired XAML.
 */
#region

using System.Windows.Controls;

#endregion

namespace Common.Sharing.Views
{
    /// <summary>
    ///     Interaction logic for AuthDialogView.xaml
    /// </summary>
    public partial class AuthDialogView : UserControl
    {
        public AuthDialogView()
        {
            this.InitializeComponent();
        }
    }
}
