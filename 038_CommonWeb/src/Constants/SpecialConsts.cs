namespace Common.Web.Constants
{
    /// <summary>
    /// Values shared with the web services.
    /// </summary>
    public static class SpecialConsts
    {
        /// <summary>
        /// The key the request signatures and the local encrypted files are made with. It is shared
        /// with the server and is not part of the sources; nothing sets it, so it stays empty.
        /// </summary>
        public static string MD5HashKey { get; set; } = string.Empty;
    }
}
