using System.Windows.Controls;

namespace Common.Brush.Views
{
    /// <summary>
    /// Логика взаимодействия для ToolBarBrushSydalinView.xaml
    /// </summary>
    public partial class ToolBarBrushSydalinView : UserControl
    {
        /// <summary>
        /// Toolbar layout chosen for SydalinAI and SydalinNeo by BrushViewModel.Init.
        /// </summary>
        public ToolBarBrushSydalinView()
        {
            InitializeComponent();
        }
    }
}
