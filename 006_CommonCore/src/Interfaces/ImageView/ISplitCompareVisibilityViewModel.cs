namespace Common.Core.Interfaces.ImageView
{
    /// <summary>
    /// Splitter compare visibility view model.
    /// </summary>
    public interface ISplitCompareVisibilityViewModel
    {
        /// <summary>
        /// Sets the visibility of the Splitter background text on the image.
        /// </summary>
        bool SplitterTextBackgroundIsVisible
        { get; set; }
    }
}
