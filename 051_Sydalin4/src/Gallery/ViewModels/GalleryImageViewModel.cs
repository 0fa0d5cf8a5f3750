using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Images.Base;
using Common.Infrastructure.Common.Extensions;
using Common.MVVM;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin4.Gallery.ViewModels
{
    /// <summary>
    /// One image of the gallery: its preview, name, rating, colour label and flag as the catalog
    /// holds them. The preview is read when the view first asks for it.
    /// </summary>
    public class GalleryImageViewModel : ObservableItem
    {
        private readonly IPreviewManager _previewManager;
        private readonly Action _selectionChanged;
        private bool _isSelected;
        private bool _isPreviewRequested;
        private IPreviewImage _preview;

        public GalleryImageViewModel(DAMImageModel model, bool isSelected, IPreviewManager previewManager, Action selectionChanged)
        {
            Model = model;
            _isSelected = isSelected;
            _previewManager = previewManager;
            _selectionChanged = selectionChanged;
        }

        public DAMImageModel Model { get; }

        public string FileName => Model.GetFileName();

        public int Rating => Model.Rating;

        public ImageColorType ColorType => Model.ColorType;

        public ImageFlagType FlagType => Model.FlagType;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (SetProperty(ref _isSelected, value))
                {
                    _selectionChanged();
                }
            }
        }

        public IPreviewImage Preview
        {
            get
            {
                if (!_isPreviewRequested)
                {
                    _isPreviewRequested = true;
                    LoadPreviewAsync().DontAwaitLogError();
                }
                return _preview;
            }
            private set => SetProperty(ref _preview, value);
        }

        /// <summary>
        /// Shows the rating, label and flag the catalog holds now.
        /// </summary>
        public void Refresh()
        {
            RaisePropertyChanged(nameof(Rating));
            RaisePropertyChanged(nameof(ColorType));
            RaisePropertyChanged(nameof(FlagType));
        }

        /// <summary>
        /// A preview already made for this state of the image is used before a new one is read.
        /// </summary>
        private async Task LoadPreviewAsync()
        {
            var preview = await _previewManager.GetEqualOrLesserPreviewFromMemoryCacheAsync(Model, PreviewSizeEnum.Size300Px)
                ?? await _previewManager.GetPreviewAsync(Model, PreviewSizeEnum.Size300Px, CancellationToken.None);
            Preview = preview?.Preview;
        }
    }
}
