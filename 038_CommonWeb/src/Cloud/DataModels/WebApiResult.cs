using System.Net;

namespace Common.Web.Cloud.DataModels
{
    /// <summary>
    /// Extended response from Web Api.
    /// </summary>
    /// <typeparam name="T">Type of parcel load data.</typeparam>
    public class WebApiResult<T>
    {
        /// <summary>
        /// Parcel load data.
        /// </summary>
        public T Data { get; set; }

        /// <summary>
        /// HTTP status code.
        /// </summary>
        public HttpStatusCode? HttpStatusCode { get; set; }

        /// <summary>
        /// Time in seconds till resending request is required. Use it when there are to many requests error.
        /// </summary>
        public int? RetryAfterSeconds { get; set; }
    }
}
