/*
 * Crop screen view model with default setup and async navigation to and from a document.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace Common.Core.Interfaces.ImageView
{
	public interface ICropImageViewModel : INotifyPropertyChanged
	{
		void InitDefaultSettings();
		Task OnNavigateFromAsync();
		Task OnNavigateToAsync(IImageDocument document);
	}
}
