/*
 * Code-behind for a WPF user control whose layout is declared in its paired XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.SetOrientation.Views
{
	/// <summary>
	/// ToolBarSetOrientationAuroraView.xaml 的交互逻辑
	/// </summary>
	public partial class ToolBarSetOrientationAuroraView : UserControl
	{
		public ToolBarSetOrientationAuroraView()
		{
			// Builds the control's elements from its XAML.
			InitializeComponent();
		}
	}
}
