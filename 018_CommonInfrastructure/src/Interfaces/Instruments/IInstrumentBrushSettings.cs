/*
 * Brush state for an instrument. The selected brush mode is read-only and is changed through
 * SetBrushMode; GetNextBrushMode returns the following mode, and BrushModeChanged notifies
 * listeners. RefinementMode uses the same pattern of a read-only property plus a setter method.
 * The interface also exposes mask visibility, masking type, the current hotspot and an effect mask
 * ID.
 */
using MiplWrapper;
using System;
using Common.Infrastructure.Enums;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums.Cursors;

namespace Common.Infrastructure.Interfaces.Instruments
{
    public interface IInstrumentBrushSettings
    {
        bool IsMaskVisible { get; set; }
        BrushModeEnum SelectedBrushMode { get; }

        MaskingType MaskingButtonType { get; set; }

        HotspotType GetCurrentHotSpot();
        void SetBrushMode(BrushModeEnum value);
        BrushModeEnum GetNextBrushMode();

        event Action<BrushModeEnum> BrushModeChanged;

        RefinementMode RefinementMode { get; }

        void SetRefinementMode(RefinementMode mode);

        int EffectMaskID { get; }
    }
}
