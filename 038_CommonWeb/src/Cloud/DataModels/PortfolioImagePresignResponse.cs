namespace Common.Web.Cloud.DataModels
{
    /// <summary>
    /// Single item in response: preassigned images.
    /// </summary>
    public class PortfolioImagePresignResponse
    {
        /// <summary>
        /// Holds one presigned upload slot; ImageId links the uploaded file back to the portfolio
        /// image it was issued for.
        /// </summary>
        public string ImageId { get; set; }
        public string UploadUrl { get; set; }
        /// <summary>
        /// Lower-case name unlike its siblings, so case-sensitive binding depends on the
        /// serializer's naming policy.
        /// </summary>
        public string expiresAt { get; set; }
    }
}
