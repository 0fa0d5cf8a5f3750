/*
 * Hosts the delete-look dialog. The constructor that takes a look creates its view model, and
 * ShowView shows the dialog modally over the main window, returning true only when the delete
 * command set DialogResult.
 */
using System.Windows;
using Common.PresetsList.ViewModels;

namespace Common.PresetsList.Views
{
    /// <summary>
    /// Логика взаимодействия для DeleteLookView.xaml
    /// </summary>
    public partial class DeleteLookView : Window
    {
        #region *** Constructors ***
        public DeleteLookView()
        {
            InitializeComponent();
        }

        public DeleteLookView(PresetItemViewModel look)
        {
            // Assigned before InitializeComponent, so the XAML loads with its view model already
            // in place.
            DataContext = new DeleteLookViewModel(look);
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
