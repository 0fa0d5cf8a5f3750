using System;

namespace Common.UI.Consts
{
    /// <summary>
    /// UI timings consts
    /// </summary>
    public static class UITimingConsts
    {
        /// <summary>
        /// Интервал отрисовки изменения тонового градиента
        /// </summary>
        public static readonly TimeSpan GradientToolPreviewUpdate = TimeSpan.FromMilliseconds(100);
    }
}
