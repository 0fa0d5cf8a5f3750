using System.Windows.Controls;

namespace Common.PresetsList.Views
{
    /// <summary>
    /// Логика взаимодействия для GroupPresetView.xaml
    /// </summary>
    public partial class GroupPresetView : UserControl
    {       
        /// <summary>
        /// Data context comes from the parent list, not from this control.
        /// </summary>
        public GroupPresetView()
        {
            InitializeComponent();
        }
    }
}
