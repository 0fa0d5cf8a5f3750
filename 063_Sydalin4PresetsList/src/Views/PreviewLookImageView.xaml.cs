/*
 * Builds the preview-look control and binds it to a new PreviewLookImageViewModel. That view model
 * wraps the given image view and a presets list model resolved from the application container.
 */
namespace Sydalin4.PresetsList.Views
{
	using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
	using System.Windows.Controls;

	using Common.Infrastructure;
	using Common.PresetsList.Models.Interfaces;
	using Common.Core.Interfaces.ImageView;
	using Unity;

	public partial class PreviewLookImageView : UserControl
	{
		public PreviewLookImageView(IImageView imageView)
		{
			InitializeComponent();

			var presetsListModel = ApplicationEnvironment.IOContainer.Instance.Resolve<IPresetsListModel>();
			this.DataContext = new ViewModels.PreviewLookImageViewModel(imageView, presetsListModel);
		}
	}
}
