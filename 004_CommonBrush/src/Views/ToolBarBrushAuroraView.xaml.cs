/*
 * Code-behind for a toolbar user control; its constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace Common.Brush.Views
{
    /// <summary>
    ///     Логика взаимодействия для ToolBarBrushAuroraView.xaml
    /// </summary>
    public partial class ToolBarBrushAuroraView : UserControl
    {
        public ToolBarBrushAuroraView()
        {
            InitializeComponent();
        }
    }
}
