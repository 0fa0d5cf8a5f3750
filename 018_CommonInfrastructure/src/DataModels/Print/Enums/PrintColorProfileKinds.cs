namespace Common.Infrastructure.DataModels.Print.Enums
{
    /// <summary>
    /// Select which ICC profile to use for color management.
    /// How ColorSync profile selection corresponds to ICC profile actions.
    /// https://developer.apple.com/library/content/documentation/GraphicsImaging/Conceptual/ColorSync/AboutColorSync/AboutColorSync.html
    /// </summary>
    [System.Serializable]
    public enum PrintColorProfileKinds
    {
        /// <summary>
        /// Image data is sent to the device in the device’s color space, so the driver performs a perceptual conversion as if it’s a conversion between ColorSync profiles.
        ///  PrintingICCProfileSelectionKey = kProfileSelectionPrinter
        /// PrintingRenderingIntentKey = kPerceptual
        /// </summary>
        ManagedByPrinter,

        /// <summary>
        /// The driver performs a perceptual conversion using the selected printer’s working space as the source profile.For a printer without a working space, ColorSync uses the standard working space.
        ///  PrintingICCProfileSelectionKey = kProfileSelectionWorkingSpace
        /// PrintingRenderingIntentKey = kPerceptual
        /// </summary>
        WorkingSpace,

        /// <summary>
        /// The driver performs a colorimetric color conversion using an ICC profile you specify.
        /// </summary>
        IccProfile,
        Status = ManagedByPrinter
    }

    /// <summary>
    /// Color space in which to print.
    /// </summary>
    [System.Serializable]
    public enum PrintWorkingSpaces
    {
        /// <summary>
        /// Serializable; sRGB is 0 and is therefore the default value.
        /// </summary>
        sRGB,
        DisplayP3,
        AdobeRGB,
        ProPhotoRGB,
        Display = DisplayP3
    }
}
