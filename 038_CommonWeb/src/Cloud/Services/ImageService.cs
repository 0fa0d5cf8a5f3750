/*
 * Wraps the image endpoints under "api/v1/image": reserving an upload, uploading through the
 * returned URL, listing all images or the ones changed since a timestamp, fetching a download URL
 * and posting an update. Requests are built with CreateRequest and sent with SendAsync from
 * CloudApiServiceBase, and null responses become empty results.
 */
using Common.Infrastructure.Interfaces;
using Common.Web.Cloud.DataModels;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Common.Web.Models;

namespace Common.Web.Cloud.Services
{
    public class ImageService : CloudApiServiceBase
    {
        private const string ImageUrl = "api/v1/image";

        public ImageService(
            IHttpClientFactory httpClientFactory,
            IOnlineUrls onlineUrlsBase)
            : base(httpClientFactory, onlineUrlsBase)
        {
        }

        public async Task<ImagePresignResponse?> PresignImageAsync(
            ImageRequestWrapper request,
            CancellationToken cancellationToken)
        {
            var httpRequest = CreateRequest(HttpMethod.Post, $"{ImageUrl}/presign", request);
            // Posts the request to "presign" and returns the deserialized response, which may be
            // null.
            return await SendAsync<ImagePresignResponse>(httpRequest, cancellationToken);
        }

        public async Task UploadToPresignedUrlAsync(
            string uploadUrl,
            Stream imageStream,
            CancellationToken cancellationToken)
        {
            // Disposing the content at the end of the method also disposes imageStream, so callers
            // cannot reuse the stream afterwards.
            using var content = new StreamContent(imageStream);
            
            var httpRequest = new HttpRequestMessage(HttpMethod.Put, uploadUrl)
            {
                Content = content
            };
            
            // The upload URL is a full address from the presign step, so it goes through
            // SendExternalAsync instead of CreateRequest.
            await SendExternalAsync(httpRequest, cancellationToken);
        }

        public async Task<List<CloudImage>> GetAllImagesAsync(CancellationToken cancellationToken)
        {
            var httpRequest = CreateRequest(HttpMethod.Get, $"{ImageUrl}/all");

            var response = await SendAsync<ItemsWrapper<CloudImage>>(httpRequest, cancellationToken);
            // A null response gives an empty list.
            return response?.Items ?? [];
        }

        public async Task<List<CloudImage>> GetImagesDeltaAsync(long lastUpdate, CancellationToken cancellationToken)
        {
            // lastUpdate is put into the path as is, e.g. 1500 gives "api/v1/image/delta/1500".
            var httpRequest = CreateRequest(HttpMethod.Get, $"{ImageUrl}/delta/{lastUpdate}");
            
            var response = await SendAsync<ItemsWrapper<CloudImage>>(httpRequest, cancellationToken);
            return response?.Items ?? [];
        }

        public async Task<string> GetOriginImageUrlAsync(string imageId, CancellationToken cancellationToken)
        {
            var httpRequest = CreateRequest(HttpMethod.Get, $"{ImageUrl}/origin/{imageId}");
            
            var response = await SendAsync<CloudOriginImage>(httpRequest, cancellationToken);
            // An empty string here makes DownloadImageService skip the image and report it as not
            // downloaded.
            return response?.DownloadUrl ?? string.Empty;
        }

        public async Task DeleteImageAsync(
            ImageRequestWrapper presignRequest,
            string cloudId,
            CancellationToken cancellationToken)
        {
            // Posts to "update/{cloudId}" with the request body and discards the response.
            var httpRequest = CreateRequest(HttpMethod.Post, $"{ImageUrl}/update/{cloudId}", presignRequest);
            await SendAsync<ImagePresignResponse>(httpRequest, cancellationToken);
        }
    }
}
