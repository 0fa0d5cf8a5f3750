namespace Common.UI.Interfaces
{
    /// <summary>
    /// Defines that the view should have an effect in the popup (Eg blur effect)
    /// </summary>
    public interface IEffectPopupControl
    {
        /// <summary>
        /// Gets or sets the popup info
        /// </summary>
        IPopupInfo PopupInfo { get; set; }
    }

}
