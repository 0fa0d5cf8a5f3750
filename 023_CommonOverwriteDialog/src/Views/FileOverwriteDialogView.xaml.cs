/*
 * Defines a WPF window whose content comes from its XAML markup, loaded when the window is
 * constructed.
 */
namespace Common.OverwriteDialog.Views
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for FileOverwriteDialogView.xaml
    /// </summary>
    public partial class FileOverwriteDialogView : Window
    {
        public FileOverwriteDialogView()
        {
            // Named XAML elements are not yet set on the window until this call runs.
            InitializeComponent();
        }
    }
}
