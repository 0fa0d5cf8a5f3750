namespace Common.Web.Cloud.DataModels
{
    /// <summary>
    /// Where the original of a cloud image can be downloaded.
    /// </summary>
    public class CloudOriginImage
    {
        public string DownloadUrl { get; set; }
    }
}
