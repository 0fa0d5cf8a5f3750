/*
 * Code-behind for a WPF user control; the constructor only builds the visual tree from its XAML.
 */
using System.Windows.Controls;

namespace Common.Sharing.Views
{
    /// <summary>
    ///     Interaction logic for SmugMugShareDialogFilesView.xaml
    /// </summary>
    public partial class SmugMugShareDialogFilesView : UserControl
    {
        public SmugMugShareDialogFilesView()
        {
            this.InitializeComponent();
        }
    }
}
