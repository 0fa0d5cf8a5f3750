/*
 * Keeps the preview bitmap of a look and exposes the image view's control size for binding. In
 * OnNavigateTo it subscribes to the presets list model's PreviewLookChanged event, and in
 * OnNavigateFrom it unsubscribes. Each bitmap the event delivers is stored in BitmapSource, and
 * bindings are notified.
 */
namespace Sydalin4.PresetsList.ViewModels
{
    using Common.Infrastructure;
    using Common.MVVM;
    using System.Windows.Media.Imaging;
    using Common.Core.Interfaces;
    using Common.Core.Interfaces.ImageView;
    using Common.Infrastructure.Extensions;
    using Common.PresetsList.Models.Interfaces;

	public class PreviewLookImageViewModel : ObservableItem, INavigateAware
    {
        #region Fields

        private readonly IPresetsListModel _presetsListModel;
        private BitmapSource _bitmapSource;

		#endregion

		#region Properties

		public BitmapSource BitmapSource
		{
			get => _bitmapSource;
			set
			{
				_bitmapSource = value;
				// Notifies bindings on every set, even when the same bitmap is assigned again,
				// because there is no equality check.
				this.RaisePropertyChanged();
			}
		}

        /// <summary>
        /// Read through the image view on each access. No change notification is raised here, so a
        /// binding sees the size as it was when last read.
        /// </summary>
        public double Width => ImageView.ViewModel.ZoomImageViewModel.ControlSize.Width;

        public double Height => ImageView.ViewModel.ZoomImageViewModel.ControlSize.Height;

        public IImageView ImageView { get; }

        #endregion

        #region Constructors

        public PreviewLookImageViewModel(IImageView imageView, IPresetsListModel presetsListModel)
        {
            this._presetsListModel = presetsListModel;

            // The model is checked after assignment. imageView gets no such check.
            this._presetsListModel.OrThrowIfNull(nameof(presetsListModel));

			this.ImageView = imageView;
        }

        #endregion

		#region Methods

        private void OnPreviewLookChanged(BitmapSource bitmap)
        {
            this.BitmapSource = bitmap;
        }

		#region + INavigateAware members

        public void OnNavigateTo(IImageDocument document)
        {
            // The document argument is unused. Each call adds one handler, so it must be paired
            // with OnNavigateFrom or the model keeps this instance alive and updating.
            this._presetsListModel.PreviewLookChanged += OnPreviewLookChanged;
        }

        public void OnNavigateFrom()
        {
            this._presetsListModel.PreviewLookChanged -= OnPreviewLookChanged;
        }

		#endregion

		#endregion
	}
}
