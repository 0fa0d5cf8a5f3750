namespace Common.ExportDialog.Views
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for ExportDialogView.xaml
    /// </summary>
    public partial class ExportDialogView : Window
    {
        public ExportDialogView()
        {
            InitializeComponent();
        }
    }
}
