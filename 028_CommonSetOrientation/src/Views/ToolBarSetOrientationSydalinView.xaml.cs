/*
 * Code-behind for a second WPF user control, with its visuals likewise declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.SetOrientation.Views
{
	/// <summary>
	/// ToolBarSetOrientationSydalinView.xaml 的交互逻辑
	/// </summary>
	public partial class ToolBarSetOrientationSydalinView : UserControl
	{
		public ToolBarSetOrientationSydalinView()
		{
			// Without this call the XAML content is never loaded.
			InitializeComponent();
		}
	}
}
