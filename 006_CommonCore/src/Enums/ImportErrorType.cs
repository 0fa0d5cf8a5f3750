namespace Common.Core.Enums
{
    /// <summary>
    /// Types of errors that can occur while importing an image.
    /// </summary>
    public enum ImportErrorType
    {
        /// <summary>
        /// No error.
        /// </summary>
        None,

        /// <summary>
        /// File format not supported.
        /// </summary>
        UnsupportedFormat,

        /// <summary>
        /// File not found.
        /// </summary>
        FileNotFound,

        /// <summary>
        /// File is corrupted or unreadable.
        /// </summary>
        CorruptedFile,

        /// <summary>
        /// Image is too small.
        /// </summary>
        ImageTooSmall,

        /// <summary>
        /// Access denied (file locked or no permissions).
        /// </summary>
        AccessDenied,

        /// <summary>
        /// Folder selected instead of file.
        /// </summary>
        FolderNotSupported
    }
}
