using System.Collections.Generic;

namespace Common.Web.Cloud.DataModels
{
    /// <summary>
    /// Grouped presign response for batch inmages.
    /// </summary>
    public class PortfolioImagePresignResponseWrapper
    {
        /// <summary>
        /// One entry per image in the batch request; may be null when the response carries no
        /// items.
        /// </summary>
        public List<PortfolioImagePresignResponse> Items { get; set; }
    }
}
