/*
 * ScrollViewer whose mouse-wheel and scroll-changed overrides do nothing, so the base class's
 * wheel scrolling does not happen here. A left click makes it the focused element of its focus
 * scope instead of running the base click handling.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Common.UI.Controls
{
	public class FixedScrollViewer : System.Windows.Controls.ScrollViewer
	{
		protected override void OnMouseWheel( MouseWheelEventArgs e )
		{
		}

		protected override void OnPreviewMouseWheel( MouseWheelEventArgs e )
		{
		}

		protected override void OnScrollChanged( ScrollChangedEventArgs e )
		{
		}

		protected override void OnMouseLeftButtonDown( MouseButtonEventArgs e )
		{
			FocusManager.SetFocusedElement( FocusManager.GetFocusScope( this ), this);
		}
	}
}
