using Common.Crop.Models;
using Common.Infrastructure.DataModels;
using Common.MVVM;
using Prism.Commands;

namespace Common.Crop.ViewModels
{
    /// <summary>
    /// Crop toolbar: shows the crop size, mode and angle the crop surface reports through
    /// CropToolbarModel and sends the user's changes back the same way.
    /// </summary>
    public class CropToolbarViewModel : ObservableItem
    {
        private readonly CropToolbarModel _model;
        private int _cropWidth;
        private int _cropHeight;
        private double _angle;
        private bool _isGoldenRatio;
        private CropMode _cropMode;
        private DelegateCommand _resetCommand;

        public CropToolbarViewModel()
        {
            _model = new CropToolbarModel();
            _model.CropWidthChanged = width => SetProperty(ref _cropWidth, width, nameof(CropWidth));
            _model.CropHeightChanged = height => SetProperty(ref _cropHeight, height, nameof(CropHeight));
            _model.AngleChanged = angle => SetProperty(ref _angle, angle, nameof(Angle));
            _model.CropIsGoldenRatioChanged = isGoldenRatio => SetProperty(ref _isGoldenRatio, isGoldenRatio, nameof(IsGoldenRatio));
            _model.CropModeChanged = OnCropModeChanged;
        }

        public int CropWidth
        {
            get => _cropWidth;
            set
            {
                if (SetProperty(ref _cropWidth, value))
                    _model.CropWidthChanging(value);
            }
        }

        public int CropHeight
        {
            get => _cropHeight;
            set
            {
                if (SetProperty(ref _cropHeight, value))
                    _model.CropHeightChanging(value);
            }
        }

        public double Angle
        {
            get => _angle;
            set
            {
                if (SetProperty(ref _angle, value))
                    _model.AngleChanging(value);
            }
        }

        public bool IsGoldenRatio
        {
            get => _isGoldenRatio;
            set
            {
                if (SetProperty(ref _isGoldenRatio, value))
                    _model.CropIsGoldenRatioChanging(value);
            }
        }

        public CropMode CropMode
        {
            get => _cropMode;
            set
            {
                if (value != null && SetProperty(ref _cropMode, value))
                {
                    RaisePropertyChanged(nameof(CropModeName));
                    _model.CropModeChanging(value);
                }
            }
        }

        public string CropModeName => _cropMode?.GetCropModeName(false);

        public DelegateCommand ResetCommand => _resetCommand ??= new DelegateCommand(_model.CropReset);

        private void OnCropModeChanged(CropMode cropMode)
        {
            if (SetProperty(ref _cropMode, cropMode, nameof(CropMode)))
                RaisePropertyChanged(nameof(CropModeName));
        }
    }
}
