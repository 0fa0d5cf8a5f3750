/*
 * WPF user control code-behind whose constructor does nothing beyond loading its XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace Common.PlaceCenter.Views
{
    /// <summary>
    ///     Логика взаимодействия для ToolBarPlaceCenterSydalinView.xaml
    /// </summary>
    public partial class ToolBarPlaceCenterSydalinView : UserControl
    {
        #region Constructors and Destructors

        public ToolBarPlaceCenterSydalinView()
        {
            // Loads the XAML markup and wires up named elements, so it must precede any use of
            // them.
            InitializeComponent();
        }

        #endregion
    }
}
