/*
 * Dialog window that asks to confirm deleting a preset item, whose view model wraps the given
 * item, opened modally by ShowView.
 */
using Common.PresetsList.ViewModels;
using System.Windows;

namespace Common.PresetsList.Views
{
    public partial class DeleteLookView : Window
    {
        public DeleteLookView()
        {
            InitializeComponent();
        }

        public DeleteLookView(PresetItemViewModel look)
        {
            // The view model is built before InitializeComponent, so XAML bindings load against
            // it.
            DataContext = new DeleteLookViewModel(look);
            InitializeComponent();
        }

        public bool? ShowView()
        {
            // The main window becomes the owner before the modal call, keeping the dialog tied to
            // it.
            Owner = Application.Current.MainWindow;

            return ShowDialog();
        }
    }
}
