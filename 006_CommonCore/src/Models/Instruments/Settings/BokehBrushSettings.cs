/*
 * Bokeh brush settings that alternate between Star and Snowflake, showing a red dotted hotspot for
 * Star, a blue dotted one for Snowflake and the default otherwise.
 */
using Common.Infrastructure.Enums.Cursors;
using MiplWrapper;

namespace Common.Core.Models.Instruments.Settings
{
    public class BokehBrushSettings : InstrumentBrushSettings
    {
        public override HotspotType GetCurrentHotSpot()
        {
            return SelectedBrushMode switch
            {
                BrushModeEnum.Star => HotspotType.RedDotted,
                BrushModeEnum.Snowflake => HotspotType.BlueDotted,
                _ => HotspotType.Default,
            };
        }

        public override BrushModeEnum GetNextBrushMode()
        {
            // Any mode other than Star, Eraser included, moves to Star.
            return SelectedBrushMode != BrushModeEnum.Star ? BrushModeEnum.Star : BrushModeEnum.Snowflake;
        }
    }
}
