/*
 * WPF user control whose constructor only loads the interface defined in its XAML.
 */
using System.Windows.Controls;

namespace Common.Update.Views
{
    public partial class MsStoreUpdateConfirmView : UserControl
    {
        public MsStoreUpdateConfirmView()
        {
            InitializeComponent();
        }
    }
}
