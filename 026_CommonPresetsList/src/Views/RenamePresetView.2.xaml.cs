/*
 * Shows the rename-preset window modally, owned by the main window so it stays above it. The
 * result is whatever DialogResult the window ends with, and no view model is set here.
 */
using System.Windows;
using Common.PresetsList.ViewModels;
using Common.PresetsList.Models;

namespace Common.PresetsList.Views
{
    /// <summary>
    /// Interaction logic for RenamePresetView.xaml
    /// </summary>
    public partial class RenamePresetView : Window
    {
        #region *** Constructors ***
        public RenamePresetView()
        {
            InitializeComponent();
        }
        #endregion  


        #region *** Public Command and Property ***
        public bool? ShowView()
        {
            Owner = System.Windows.Application.Current.MainWindow;
            return ShowDialog();
        }
        #endregion
    }
}
