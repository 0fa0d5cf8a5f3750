/*
 * Wraps a BrushPresetModel for binding. Size, Softness, Opacity and Density write through to the
 * model and raise change notifications, and Size and Softness also update the preview RoundCursor.
 * Size, Softness and Opacity changes also fire BrushSettingsChanged, while MaskSettingsChanged
 * fires only through MaskSettingsChangedCommand. Feather is read-only and is set by passing
 * FeatherSliderValue through a SliderMapper.
 */
using Common.Brush.Models;
using Common.Cursors.DynamicCursors;
using Common.MVVM;
using Common.MVVM.Helper;
using Prism.Commands;
using System;
using System.Windows.Media;

namespace Common.Brush.ViewModels
{
    public class BrushPresetViewModel : ObservableItem, ICloneable
    {
        private const int SliderMax = 100;
        private const int SliderMin = 0;
        private const int SliderUIMax = 999;
        private const int SliderUIMin = 0;
        private const int InternalMax = 9;
        private const int InternalMin = 2;

        /// <summary>
        /// Raw slider position, kept apart from the model because Model stores only the mapped
        /// Feather value.
        /// </summary>
        private int _featherSliderValue;
        private SliderMapper _mapper;
        private DelegateCommand _maskSettingsChangedCommand;

        public BrushPresetViewModel()
        {
            Model = new BrushPresetModel();
            InitViewModel();
        }

        public BrushPresetViewModel(BrushPresetModel model)
        {
            Model = model;
            InitViewModel();
        }

        public ImageSource Image { get; set; }
        public DynamicRoundCursor RoundCursor { get; } = new();
        public BrushPresetModel Model { get; private set; }

        public int Size
        {
            get => Model.Size;
            set
            {
                // An equal value returns early, so a no-op set fires no notification, cursor
                // update or BrushSettingsChanged.
                if (value == Model.Size) return;
                Model.Size = value;
                RoundCursor.SetRadius(value);
                RaisePropertyChanged();
                RaiseBrushSettingsChanged();
            }
        }

        public int Softness
        {
            get => Model.Softness;
            set
            {
                if (value == Model.Softness) return;
                Model.Softness = value;
                RoundCursor.SetSoftness(value);
                RaisePropertyChanged();
                RaiseBrushSettingsChanged();
            }
        }

        public int Opacity
        {
            get => Model.Opacity;
            set
            {
                if (value == Model.Opacity) return;
                Model.Opacity = value;
                RaisePropertyChanged();
                RaiseBrushSettingsChanged();
            }
        }

        public int FeatherSliderValue
        {
            get => _featherSliderValue;
            set
            {
                // The raw position is stored before the early return, so it follows the slider
                // even when the mapped Feather is unchanged, in which case no notification is
                // raised.
                _featherSliderValue = value;
                // The position is mapped from 0..100 onto 2..9, passed through
                // MapValueExponential, and truncated toward zero by the int cast.
                var res = (int)_mapper.MapValueExponential(_mapper.MapValue(FeatherSliderValue, SliderMin, SliderMax, InternalMin, InternalMax));
                if (res == Model.Feather) return;
                Model.Feather = res;
                RaisePropertyChanged(nameof(Feather));
                RaisePropertyChanged(nameof(FeatherSliderValue));
            }
        }
        public int Feather => Model.Feather;

        public int Density
        {
            get => Model.Density;
            set
            {
                if (value == Model.Density) return;
                Model.Density = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Raised after Size, Softness or Opacity actually change; Density and Feather changes do
        /// not raise it.
        /// </summary>
        public event Action BrushSettingsChanged;
        public event Action MaskSettingsChanged;

        private void RaiseBrushSettingsChanged()
        {
            BrushSettingsChanged?.Invoke();
        }

        private void RaiseMaskSettingsChanged()
        {
            MaskSettingsChanged?.Invoke();
        }

        /// <summary>
        /// Used by both constructors: creates the mapper and syncs the cursor with the model's
        /// starting Size and Softness, because assigning Model bypasses the property setters.
        /// </summary>
        private void InitViewModel()
        {
            _mapper = new SliderMapper(SliderUIMin, SliderUIMax, InternalMin, InternalMax);
            RoundCursor.SetRadius(Model.Size);
            RoundCursor.SetSoftness(Model.Softness);
        }

        /// <summary>
        /// MemberwiseClone is shallow, so the copy shares the same Model, RoundCursor, mapper,
        /// command instance and event subscribers with the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        public DelegateCommand MaskSettingsChangedCommand
        {
            get
            {
                if (_maskSettingsChangedCommand == null)
                    _maskSettingsChangedCommand = new DelegateCommand(RaiseMaskSettingsChanged);
                return _maskSettingsChangedCommand;
            }
        }
    }
}
