/*
 * Reserves image slots in a portfolio album and uploads the image bytes to the URL the reservation
 * returns; the upload uses SendExternalAsync because that URL is not one of the service's own
 * routes.
 */
using Common.Infrastructure.Interfaces;
using Common.Web.Cloud.DataModels;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Common.Web.Models;

namespace Common.Web.Cloud.Services
{
    public class PortfolioImageService : PortfolioApiServiceBase
    {
        private const string ImageUrl = "portfolio/v1/albums";

        public PortfolioImageService(
            IHttpClientFactory httpClientFactory,
            IOnlineUrls onlineUrlsBase)
            : base(httpClientFactory, onlineUrlsBase)
        {
        }

        public Task<PortfolioImagePresignResponseWrapper?> PresignImageAsync(
            PortfolioImageRequestWrapper request,
            string albumId,
            CancellationToken cancellationToken)
        {
            // Posts to "{albumId}/images/reserve" under the album route and returns the possibly
            // null deserialized reservation.
            var httpRequest = CreateRequest(HttpMethod.Post, $"{ImageUrl}/{albumId}/images/reserve", request);
            return SendAsync<PortfolioImagePresignResponseWrapper>(httpRequest, cancellationToken);
        }

        public async Task UploadToPresignedUrlAsync(
            string uploadUrl,
            Stream imageStream,
            CancellationToken cancellationToken)
        {
            // Disposing the content after the send also disposes imageStream.
            using var content = new StreamContent(imageStream);

            var httpRequest = new HttpRequestMessage(HttpMethod.Put, uploadUrl)
            {
                Content = content
            };
            
            await SendExternalAsync(httpRequest, cancellationToken);
        }
    }
}
