using System.Windows;

namespace Common.FileSaveDialog.Views
{
	/// <summary>
	/// Interaction logic for FileSaveDialogView.xaml
	/// </summary>
	public partial class FileSaveDialogView : Window
	{
		/// <summary>
		/// Parameterless constructor that loads the markup declared in the XAML.
		/// </summary>
		public FileSaveDialogView()
		{
			InitializeComponent();
		}
	}
}
