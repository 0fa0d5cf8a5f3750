/*
 * Code-behind for the image loading control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Common.BatchProcessing.Views
{
    public partial class LoadImagesView : UserControl
    {
        public LoadImagesView()
        {
            InitializeComponent();
        }
    }
}
