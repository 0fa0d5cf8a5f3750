using System.Windows.Controls;

namespace Sydalin.DAM.TopMenu.UserControls
{
    /// <summary>
    /// The File menu of the top menu; its DataContext is a FileMenuViewModel.
    /// </summary>
    public partial class FileMenuItem : MenuItem
    {
        public FileMenuItem()
        {
            InitializeComponent();
        }
    }
}
