namespace Common.Core.DataModels
{
    /// <summary>
    /// This class is used to store custom galery cache file & preview.
    /// </summary>
    public class CachePreview
    {
        /// <summary>
        /// Preset filter id.
        /// </summary>
        public uint FilterID { get; set; }

        /// <summary>
        /// Cache file name.
        /// </summary>
        public string CacheFileName { get; set; }

        /// <summary>
        /// Key name.
        /// </summary>
        public string KeyFileName { get; set; }

        /// <summary>
        /// Preview file name.
        /// </summary>
        public string FilePreviewName { get; set; }
    }
}
