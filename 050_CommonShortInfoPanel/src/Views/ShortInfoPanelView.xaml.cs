/*
 * Builds the panel and gives each instance its own new ShortInfoPanelViewModel as data context,
 * hence its own event subscriptions.
 */
using System.Windows.Controls;
using Common.ShortInfoPanel.ViewModels;

namespace Common.ShortInfoPanel.Views
{
    public partial class ShortInfoPanelView : UserControl
    {
        public ShortInfoPanelView()
        {
            InitializeComponent();
            LoadDataContext();
        }

        private void LoadDataContext()
        {
            var vm = new ShortInfoPanelViewModel();
            DataContext = vm;
        }
    }
}
