using System;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Cursors;
using Common.Infrastructure.Interfaces.Instruments;
using MiplWrapper;

namespace Common.Core.Models.Instruments.Settings
{
    /// <summary>
    /// Information about selected star\snowflake brush
    /// </summary>
    public class InstrumentBrushSettings : IInstrumentBrushSettings
    {
        /// <summary>
        /// Event that fires when a brush mode has been switched
        /// </summary>
        public event Action<BrushModeEnum> BrushModeChanged;
        /// <summary>
        /// Brush mode state for a tool; the base pairs a red star brush with a blue eraser.
        /// </summary>
        public bool IsMaskVisible { get; set; } = false;

        /// <summary>
        /// the current type of masking being made in current filter
        /// </summary>
        public MaskingType MaskingButtonType { get; set; } = MaskingType.None;
        /// <summary>
        /// Current BrushMode
        /// </summary>
        public BrushModeEnum SelectedBrushMode { get; private set; } = BrushModeEnum.Star;

        /// <summary>
        /// Stays Remove here, because the base SetRefinementMode does nothing.
        /// </summary>
        public RefinementMode RefinementMode { get; protected set; } = RefinementMode.Remove;

        /// <summary>
        /// Zero by default; only tools with effect masks override it.
        /// </summary>
        public virtual int EffectMaskID => 0;

        public virtual HotspotType GetCurrentHotSpot()
        {
            return SelectedBrushMode switch
            {
                BrushModeEnum.Star => HotspotType.RedDotted,
                BrushModeEnum.Eraser => HotspotType.BlueDotted,
                _ => HotspotType.Default,
            };
        }

        public virtual BrushModeEnum GetNextBrushMode()
        {
            // Any mode other than Star goes to Star, so Star and Eraser alternate.
            return SelectedBrushMode != BrushModeEnum.Star ? BrushModeEnum.Star : BrushModeEnum.Eraser;
        }

        /// <summary>
        /// Raises BrushModeChanged even when the mode is the same.
        /// </summary>
        public void SetBrushMode(BrushModeEnum value)
        {
            SelectedBrushMode = value;
            BrushModeChanged?.Invoke(SelectedBrushMode);
        }

        public virtual void SetRefinementMode(RefinementMode mode) { }
    }
}
