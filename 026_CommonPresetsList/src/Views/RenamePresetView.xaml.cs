/*
 * Modal dialog for renaming a preset that ShowView opens over the application's main window,
 * returning the dialog result.
 */
using System.Windows;

namespace Common.PresetsList.Views
{
    public partial class RenamePresetView : Window
    {
        public RenamePresetView()
        {
            InitializeComponent();
        }

        public bool? ShowView()
        {
            Owner = Application.Current.MainWindow;

            return ShowDialog();
        }
    }
}
