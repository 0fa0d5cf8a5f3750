#region

using System.Windows;

#endregion

namespace Common.Sharing.Views
{
    /// <summary>
    ///     Interaction logic for ShareDialog.xaml
    /// </summary>
    public partial class ShareDialog : Window
    {
        /// <summary>
        /// The window's layout comes from ShareDialog.xaml and is loaded here before the window is
        /// shown.
        /// </summary>
        public ShareDialog()
        {
            this.InitializeComponent();
        }
    }
}
