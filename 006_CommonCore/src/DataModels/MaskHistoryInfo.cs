using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MiplWrapper;
using Sydalin.Core.Models.Mask;

namespace Common.Core.DataModels
{
    /// <summary>
    /// The brush strokes and mask settings that made a mask, so it can be saved with the history
    /// and drawn again. IsReadyForCaching tells whether the mask may be cached as it is.
    /// </summary>
    public class MaskHistoryInfo
    {
        public MaskHistoryInfo() : this(new List<Sydalin.Core.Models.Mask.BrushStroke>())
        {
        }

        public MaskHistoryInfo(List<Sydalin.Core.Models.Mask.BrushStroke> brushStrokes)
        {
            BrushStrokes = brushStrokes;
            IsReadyForCaching = true;
        }

        public List<Sydalin.Core.Models.Mask.BrushStroke> BrushStrokes { get; }

        public MaskSettingWrapper MaskSettings { get; set; }

        public bool IsReadyForCaching { get; set; }

        public bool IsEmpty()
        {
            return BrushStrokes.Count == 0;
        }

        public void Clear()
        {
            BrushStrokes.Clear();
            MaskSettings = null;
        }

        public void AddPointToLastStroke(Point point)
        {
            BrushStrokes.LastOrDefault()?.Points.Add(point);
        }
    }
}
