using System.Windows;

namespace Common.UI.Interfaces
{
    /// <summary>
    /// Placement and size of a popup with an effect; the blur and corner drawing are positioned
    /// from these values.
    /// </summary>
    public interface IPopupInfo
    {
        /// <summary>
        /// Gets or sets the point where the popup blur effect should start
        /// </summary>
        Point StartBlurPoint { get; set; }

        /// <summary>
        /// Gets or sets the name attribute of the UiElement related to this popup
        /// </summary>
        string UIElementName { get; set; }

        /// <summary>
        /// Gets or sets the child horizontal offset of the popup
        /// </summary>
        double CornerHorizontalOffset { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the corner of the popup is on top or not
        /// </summary>
        bool IsCornerAtTop { get; set; }

        /// <summary>
        /// Gets or sets the height of the popup
        /// </summary>
        double Height { get; set; }

        /// <summary>
        /// Gets or sets the horizontal offset of the popup
        /// </summary>
        double HorizontalOffset { get; set; }

        /// <summary>
        /// Gets or sets the vertical offset of the popup
        /// </summary>
        double VerticalOffset { get; set; }

        /// <summary>
        /// Gets or sets the width of the popup
        /// </summary>
        double Width { get; set; }
    }

}
