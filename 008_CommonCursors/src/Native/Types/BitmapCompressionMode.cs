namespace Common.Cursors.Native.Types
{
    /// <summary>
    /// Managed enum for the biCompression values accepted by the BITMAPINFOHEADER
    /// </summary>
    /// <see cref="https://docs.microsoft.com/en-us/windows/desktop/api/wingdi/ns-wingdi-bitmapinfoheader"/>
    public enum BitmapCompressionMode : uint
    {
        /// <summary>
        /// Uncompressed
        /// </summary>
        BI_RGB = 0,

        /// <summary>
        /// Run-length encoded 8 bits/pixel bitmap
        /// </summary>
        BI_RLE8 = 1,

        /// <summary>
        /// Run-length encoded 4 bits/pixel bitmap
        /// </summary>
        BI_RLE4 = 2,

        /// <summary>
        /// RGB bitmap with mask
        /// </summary>
        /// <remarks>
        /// Only valid on Windows CE
        /// </remarks>
        BI_BITFIELDS = 3,

        /// <summary>
        /// JPEG format image
        /// </summary>
        /// <remarks>
        /// Only valid on printer drivers that escape directly to Windows XPS style documents (not on Desktop yet)
        /// </remarks>
        BI_JPEG = 4,

        /// <summary>
        /// PNG format image
        /// </summary>
        /// <remarks>
        /// Only valid on printer drivers that escape directly to Windows XPS style documents (not on Desktop yet)
        /// </remarks>
        BI_PNG = 5
    }
}
