/*
 * Mutable settings bag implementing IPopupInfo. It holds popup size, offsets, corner placement, a
 * blur start point and a UI element name, with no logic or validation.
 */
using Common.Infrastructure.Interfaces;
using System.Windows;

namespace Common.Infrastructure.DataModels
{
    public class PopupInfo : IPopupInfo
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }
        public double CornerHorizontalOffset { get; set; }
        public Point StartBlurPoint { get; set; }
        public bool IsCornerAtTop { get; set; }
        public string UIElementName { get; set; }
    }
}
