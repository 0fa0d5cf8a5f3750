/*
 * Binds a brush preset's size, softness and opacity to the UI while storing them in a
 * BrushPresetModel. Each setter acts only when the value differs: it writes the model, then raises
 * property change and a matching event. Size and softness also update the round cursor, so its
 * preview follows the values. The cursor constructor starts a new model and puts the cursor
 * hotspot at the instrument centre.
 */
using Common.MVVM;
using Common.Brush.Models;
using Common.Cursors.DynamicCursors;
using Common.Infrastructure.Enums.Cursors;
using Common.Infrastructure.Interfaces.Cursors;
using System;
using System.Windows.Media;

namespace Common.Brush.ViewModels
{
    public class InstrumentBrushPresetViewModel : ObservableItem, ICloneable
    {
        private readonly DynamicRoundCursor _dynamicCursor;

        public InstrumentBrushPresetViewModel(DynamicRoundCursor dynamicCursor)
        {
            _dynamicCursor = dynamicCursor;
            _dynamicCursor.SetHotspot(HotspotType.InstrumentCenter);
            Model = new BrushPresetModel();
        }

        /// <summary>
        /// Leaves the cursor unset, while the Size and Softness setters call it on every change, so
        /// only Opacity can change on instances built this way.
        /// </summary>
        public InstrumentBrushPresetViewModel(BrushPresetModel model)
        {
            Model = model;
        }

        public event Action? SizeChanged;
        public event Action? SoftnessChanged;
        public event Action? OpacityChanged;

        public ImageSource Image { get; set; }

        public BrushPresetModel Model { get; private set; }

        /// <summary>
        /// The setters do not clamp to these bounds; callers keep values between the minimum and
        /// maximum.
        /// </summary>
        public static int MinSize => 10;
        public static int MaxSize => 400;
        public static int DefaultSize => 100;

        public int Size
        {
            get => Model.Size;
            set
            {
                if (Model.Size != value)
                {
                    Model.Size = value;
                    _dynamicCursor.SetRadius(value);
                    RaisePropertyChanged();
                    RaiseSizeChanged();
                }
            }
        }

        public int Softness
        {
            get => Model.Softness;
            set
            {
                if (value != Model.Softness)
                {
                    Model.Softness = value;
                    _dynamicCursor.SetSoftness(value);
                    RaisePropertyChanged();
                    RaiseSoftnessChanged();
                }
            }
        }

        public int Opacity
        {
            get => Model.Opacity;
            set
            {
                if (value != Model.Opacity)
                {
                    Model.Opacity = value;
                    RaisePropertyChanged();
                    RaiseOpacityChanged();
                }
            }
        }

        public static int MinSoftness => 0;
        public static int MaxSoftness => 100;
        public static int DefaultSoftness => 100;

        public static int MinOpacity => 0;
        public static int MaxOpacity => 100;
        public static int DefaultOpacity => 100;

        private void RaiseSizeChanged()
        {
            SizeChanged?.Invoke();
        }

        private void RaiseSoftnessChanged()
        {
            SoftnessChanged?.Invoke();
        }

        private void RaiseOpacityChanged()
        {
            OpacityChanged?.Invoke();
        }

        /// <summary>
        /// MemberwiseClone is shallow: the clone shares Model and the cursor with the original and
        /// copies its event handlers, so changing Size on the clone also changes the original's
        /// model.
        /// </summary>
        public object Clone() => MemberwiseClone();
    }
}
