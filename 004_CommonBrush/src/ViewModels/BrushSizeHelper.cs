using System;

namespace Common.Brush.ViewModels
{
    /// <summary>
    /// Steps the brush size for the size hotkeys and the mouse wheel, keeping it within
    /// MinBrushSize..MaxBrushSize.
    /// </summary>
    public class BrushSizeHelper
    {
        public int MinBrushSize => 10;
        public int MaxBrushSize => 400;

        public int DecreaseBrushSize(int size, int step)
        {
            return ChangeBrushSize(size, -step);
        }

        public int IncreaseBrushSize(int size, int step)
        {
            return ChangeBrushSize(size, step);
        }

        public int ChangeBrushSize(int size, int delta)
        {
            return Math.Min(MaxBrushSize, Math.Max(MinBrushSize, size + delta));
        }
    }
}
