/*
 * Neon glow brush settings whose behaviour depends on the effect mask id. While the id equals
 * FreeNeonMaskEffectID, the inherited Star/Eraser cycle and hotspots apply. Any other id switches
 * to a Star/Snowflake cycle with red and blue dotted hotspots.
 */
using Common.Infrastructure.Enums.Cursors;
using MiplWrapper;

namespace Common.Core.Models.Instruments.Settings
{
    public class NewNeonGlowBrushSettings : InstrumentBrushSettings
    {
        #region private Fields
        /// <summary>
        /// Starts equal to FreeNeonMaskEffectID, so the inherited behaviour applies until
        /// SetEffectMaskID changes it.
        /// </summary>
        private int _effectMaskId = 1;
        public readonly int FreeNeonMaskEffectID = 1;
        #endregion

        #region public BrushBase Properties
        public override int EffectMaskID => this._effectMaskId;
        public override HotspotType GetCurrentHotSpot()
        {
            // For example, after SetEffectMaskID(2), Snowflake shows the blue dotted hotspot.
            if (this.EffectMaskID != this.FreeNeonMaskEffectID)
            {
                return SelectedBrushMode switch
                {
                    BrushModeEnum.Star => HotspotType.RedDotted,
                    BrushModeEnum.Snowflake => HotspotType.BlueDotted,
                    _ => HotspotType.Default,
                };
            }

            return base.GetCurrentHotSpot();
        }

        public override BrushModeEnum GetNextBrushMode()
        {
            if (this.EffectMaskID != this.FreeNeonMaskEffectID)
            {
                return SelectedBrushMode != BrushModeEnum.Star
                    ? BrushModeEnum.Star
                    : BrushModeEnum.Snowflake;
            }

            return base.GetNextBrushMode();
        }

        /// <summary>
        /// No event is raised, so callers must query the hotspot and next mode again after changing
        /// the id.
        /// </summary>
        public void SetEffectMaskID(int effectMaskId)
        {
            this._effectMaskId = effectMaskId;
        }
        #endregion
    }
}
