/*
 * Code-behind for a user control whose layout and bindings come entirely from its XAML.
 */
using System.Windows.Controls;

namespace Common.PresetsList.Views.Sydalin
{
    /// <summary>
    /// Логика взаимодействия для SydalinGroupPresetView.xaml
    /// </summary>
    public partial class SydalinGroupPresetView : UserControl
    {       
        public SydalinGroupPresetView()
        {
            InitializeComponent();
        }
    }
}
