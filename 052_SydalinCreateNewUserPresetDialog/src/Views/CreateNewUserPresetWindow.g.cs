namespace Sydalin.CreateNewUserPresetDialog.Views {
    
    
    public partial class CreateNewUserPresetWindow : System.Windows.Window {
        
        public CreateNewUserPresetWindow() {
            InitializeComponent();
        }
        
        public void SetFocusToTextBox() {
            NamePresetTextBox.Focus();
            NamePresetTextBox.SelectAll();
        }
        
        public void ShowCreateDialog() {
            this.Owner = System.Windows.Application.Current.MainWindow;
            this.ShowDialog();
        }
        
        private void NamePresetTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            (DataContext as ViewModels.CreateNewUserPresetViewModel)?.UpdateNamePresetCommand.Execute();
        }
    }
}
