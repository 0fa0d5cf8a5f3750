/*
 * WPF user control code-behind whose construction only loads the control's XAML markup.
 */
using System.Windows.Controls;

namespace Common.PlaceCenter.Views
{
    /// <summary>
    ///     Логика взаимодействия для ToolBarPlaceCenterAuroraView.xaml
    /// </summary>
    public partial class ToolBarPlaceCenterAuroraView : UserControl
    {
        #region Constructors and Destructors

        public ToolBarPlaceCenterAuroraView()
        {
            // Builds the visual tree from the XAML; named elements stay null until this call runs.
            InitializeComponent();
        }

        #endregion
    }
}
