/*
 * Flags for which kinds of change a history step holds: orientation, crop, transform and tiled
 * image data.
 */
namespace Common.Core.Models.History
{
    public class HistoryStepChanges
    {
        public bool IsOrientationChanged { get; set; }
        public bool IsCropChanged { get; set; }
        public bool IsTransformChanged { get; set; }
        public bool IsTiledImageDataChanged { get; set; }
    }
}
