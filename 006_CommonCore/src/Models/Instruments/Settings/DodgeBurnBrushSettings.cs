/*
 * Dodge and burn brush settings that alternate between Star and Snowflake, with red and blue
 * dotted hotspots for them and the default hotspot for any other mode.
 */
using Common.Infrastructure.Enums.Cursors;
using MiplWrapper;

namespace Common.Core.Models.Instruments.Settings
{
    public class DodgeBurnBrushSettings : InstrumentBrushSettings
    {
        public override BrushModeEnum GetNextBrushMode()
        {
            // Star goes to Snowflake, and Snowflake or any other mode goes to Star.
            return SelectedBrushMode switch
            {
                BrushModeEnum.Star => BrushModeEnum.Snowflake,
                BrushModeEnum.Snowflake => BrushModeEnum.Star,
                _ => BrushModeEnum.Star,
            };
        }

        public override HotspotType GetCurrentHotSpot()
        {
            return SelectedBrushMode switch
            {
                BrushModeEnum.Star => HotspotType.RedDotted,
                BrushModeEnum.Snowflake => HotspotType.BlueDotted,
                _ => HotspotType.Default,
            };
        }
    }
}
