/*
 * A view that exposes its image view model and can raise routed events.
 */
using System.Windows;

namespace Common.Core.Interfaces.ImageView
{
	public interface IImageView
	{
		IImageViewModel ViewModel { get; }
		void RaiseEvent(RoutedEventArgs args);
	}
}
