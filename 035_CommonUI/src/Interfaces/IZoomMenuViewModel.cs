/*
 * Declares paired execute and can-execute calls for the zoom, zoom-in and zoom-out menu commands.
 */
namespace Common.UI.Interfaces
{
	public interface IZoomMenuViewModel
	{
		#region Methods
		void ZoomCommandExecute();
		bool ZoomCommandCanExecute();
		void ZoomOutCommandExecute();
		bool ZoomOutCommandCanExecute();
		void ZoomInCommandExecute();
		bool ZoomInCommandCanExecute();

		#endregion Methods
	}
}
