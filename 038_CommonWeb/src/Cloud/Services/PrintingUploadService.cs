using System.Net.Http.Headers;
using System.Text.Json;
using Common.Infrastructure.Interfaces;
using Common.Web.Cloud.DataModels;
using Common.Web.Interfaces;

namespace Common.Web.Cloud.Services;

/// <summary>
/// Client of the custom Printing API.
/// It requests an upload link via a web view token and then uploads the image over that link.
/// </summary>
public class PrintingUploadService : ApiServiceBase
{
    /// <summary>Endpoint of the Printing API that issues upload links.</summary>
    private const string UploadUrlPath = "custom/printing/upload-url";

    private readonly IHttpClientFactory _httpClientFactory;
    private readonly IOnlineUrlsBase _urls;
    private readonly IWebViewTokenProvider _tokenProvider;

    public PrintingUploadService(IHttpClientFactory httpClientFactory, IOnlineUrls urls, IWebViewTokenProvider tokenProvider) : base(httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
        _urls = urls;
        _tokenProvider = tokenProvider;
    }

    /// <summary>Requests an upload link for the image — PUT upload_url, by which the image is uploaded, and image_id for later use.</summary>
    public async Task<PrintingUploadUrlResponse> RequestUploadUrlAsync(PrintingUploadUrlRequest request, CancellationToken cancellationToken)
    {
        // The endpoint requires authorization: web view token in the Authorization header.
        var token = await _tokenProvider.GetTokenAsync().ConfigureAwait(false);
        // Fails before any request is built, so nothing goes out unauthenticated.
        if (string.IsNullOrEmpty(token))
        {
            throw new InvalidOperationException("No web view token: the user is not signed in.");
        }

        // The body is the serialized request built by the base class helper.
        using var httpRequest = CreateRequest(HttpMethod.Post, UploadUrlPath, request);

        httpRequest.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

        // The named client carries the Printing API base address for the relative path.
        using var client = _httpClientFactory.CreateClient(_urls.PrintingClientName);
        using var response = await client.SendAsync(httpRequest, cancellationToken).ConfigureAwait(false);

        // Non-success statuses throw HttpRequestException before the body is read.
        response.EnsureSuccessStatusCode();

        var uploadUrlResponse = JsonSerializer.Deserialize<PrintingUploadUrlResponse>(
            await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false));

        // Both fields are needed: upload_url for the PUT and image_id for later use; a null body
        // also lands here.
        if (string.IsNullOrEmpty(uploadUrlResponse?.UploadUrl) || string.IsNullOrEmpty(uploadUrlResponse.ImageId))
        {
            throw new InvalidOperationException("Printing upload-url response does not contain upload_url or image_id.");
        }

        return uploadUrlResponse;
    }

    /// <summary>Uploads the image over a link issued by the API, without an Authorization header.</summary>
    public async Task UploadAsync(string uploadUrl, Stream imageStream, string mimeType, CancellationToken cancellationToken)
    {
        // The stream is sent as is, from its current position, and is disposed together with the
        // content.
        using var content = new StreamContent(imageStream);
        content.Headers.ContentType = new MediaTypeHeaderValue(mimeType);

        using var request = new HttpRequestMessage(HttpMethod.Put, uploadUrl) { Content = content };

        // A separate named client, so the Printing API's authorization does not go with the
        // upload.
        using var client = _httpClientFactory.CreateClient(_urls.PrintingUploadClientName);
        using var response = await client.SendAsync(request, cancellationToken).ConfigureAwait(false);

        response.EnsureSuccessStatusCode();
    }
}
