/*
 * Layer brush settings whose refinement mode can be set; the inherited hotspot applies only in
 * Remove mode, and any other mode shows the default hotspot.
 */
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums.Cursors;
using MiplWrapper;

namespace Common.Core.Models.Instruments.Settings
{
    public class LayerBrushSettings : InstrumentBrushSettings
    {
        public override HotspotType GetCurrentHotSpot()
        {
            return RefinementMode == RefinementMode.Remove ? base.GetCurrentHotSpot() : HotspotType.Default;
        }
        public override void SetRefinementMode(RefinementMode mode)
        {
            RefinementMode = mode;
        }
    }
}
