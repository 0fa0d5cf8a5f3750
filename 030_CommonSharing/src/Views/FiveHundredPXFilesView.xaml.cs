/*
 * Code-behind for a WPF user control whose visual content is declared entirely in its XAML.
 */
using System.Windows.Controls;

namespace Common.Sharing.Views
{
    /// <summary>
    ///     Interaction logic for FiveHundredPXFilesView.xaml
    /// </summary>
    public partial class FiveHundredPXFilesView : UserControl
    {
        public FiveHundredPXFilesView()
        {
            this.InitializeComponent();
        }
    }
}
