/*
 * Keeps the crop width, height, angle, golden-ratio flag and mode in step in both directions
 * through a CropToolbarModel that this view model creates itself. Changes from the model arrive as
 * callbacks set in the constructor. Each callback writes the backing field through SetProperty and
 * raises change notification, but does not call the model back. Changes from bindings go through
 * the property setters, which pass them to the model's Changing methods only when SetProperty
 * reports a new value. CropModeName is derived from the mode, so each mode change raises it as
 * well.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Crop.Models;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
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
        /// <summary>
        /// Created and owned here; its Changed callbacks are assigned once in the constructor, and
        /// its Changing methods receive the user's edits.
        /// </summary>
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
            // Each callback writes the field rather than the property. A value from the model
            // therefore raises PropertyChanged under the given name but never returns to the model
            // as a Changing call.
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
                // A null mode from a binding is dropped and the old mode is kept. CropModeName is
                // derived, so it has to be raised by hand.
                if (value != null && SetProperty(ref _cropMode, value))
                {
                    RaisePropertyChanged(nameof(CropModeName));
                    _model.CropModeChanging(value);
                }
            }
        }

        public string CropModeName => _cropMode?.GetCropModeName(false);

        /// <summary>
        /// The modes the crop view model reports back, each shown by its name.
        /// </summary>
        public Dictionary<CropMode, string> CropModes { get; } = new[]
        {
            CropModeEnum.Free, CropModeEnum.Square, CropModeEnum.RatioLanscape_2_3, CropModeEnum.RatioLanscape_3_4,
            CropModeEnum.RatioPortrait_3_4, CropModeEnum.RatioLanscape_3_5, CropModeEnum.RatioLanscape_4_6,
            CropModeEnum.RatioLanscape_5_7, CropModeEnum.RatioPortrait_6_8, CropModeEnum.RatioPortrait_8_10,
            CropModeEnum.RatioLanscape_10_14, CropModeEnum.RatioPortrait_11_14, CropModeEnum.RatioPortrait_14_18,
            CropModeEnum.RatioLanscape_16_19
        }.Select(mode => new CropMode(mode, 0, 0)).ToDictionary(mode => mode, mode => mode.GetCropModeName(false));

        /// <summary>
        /// Built on first read and reused afterwards. It calls the model's CropReset, and the reset
        /// values come back through the Changed callbacks.
        /// </summary>
        public DelegateCommand ResetCommand => _resetCommand ??= new DelegateCommand(_model.CropReset);

        private void OnCropModeChanged(CropMode cropMode)
        {
            // The listed mode of the same kind, so the list shows it as chosen.
            cropMode = CropModes.Keys.FirstOrDefault(mode => mode.Mode == cropMode.Mode) ?? cropMode;
            // Like the other model callbacks, this skips CropModeChanging, so the mode is not
            // echoed back to the model.
            if (SetProperty(ref _cropMode, cropMode, nameof(CropMode)))
                RaisePropertyChanged(nameof(CropModeName));
        }
    }
}
