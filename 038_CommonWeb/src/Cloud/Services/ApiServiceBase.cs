/*
 * Builds and sends JSON HTTP requests through clients taken by name from an injected
 * IHttpClientFactory. Derived services call CreateRequest to get a message with camel-cased JSON
 * content and extra headers, then pass it to a SendAsync overload. Each overload throws
 * HttpRequestException on a non-success status. The generic overload then returns either raw bytes
 * or the deserialized body, so the type argument chosen by the caller decides the result's shape.
 */
using System.Net.Http.Json;
using System.Text.Json;

namespace Common.Web.Cloud.Services;

public abstract class ApiServiceBase
{
    /// <summary>
    /// Shared by serialization and deserialization; since case-insensitive matching is off,
    /// response properties bind only when their JSON names are camelCase, e.g. imageGuid for
    /// ImageGuid.
    /// </summary>
    private static readonly JsonSerializerOptions _camelCaseOptions = new JsonSerializerOptions
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase
    };

    /// <summary>
    /// Names and fixed values shared with derived services; each string is sent exactly as written.
    /// </summary>
    protected const string AuthorizationTag = "Authorization";
    protected const string GenRequestIdTag = "X-Request-Id";
    protected const string HardwareUUIDParam = "hardwareUUID";
    protected const string UIDParam = "uid";
    protected const string PhotoUUID = "photoUUID";
    protected const string AppNameParam = "appName";
    protected const string OSParam = "os";
    protected const string LanguageParam = "lang";
    protected const string LicenseParam = "license";
    protected const string TokenParam = "token";
    protected const string AppVersionParam = "appVersion";
    protected const string LoginParam = "login";
	protected const string LoginValue = "browser";
	protected const string AuthHeaderValueFormat = "Bearer {0}";
    protected const string BundleId = "bundleId";
    protected const string Rating = "rating";
	protected const string CheckoutParam = "checkout";
	protected const string CategoryParam = "category";
	protected const string CampaignIdParam = "campaignID";
	protected const string SerialParam = "serial";
	protected const string EmailParam = "email";
	protected const string AddressParam = "addres";
	protected const string UserApiParam = "userApi";

    protected const string FeatureName = "featureName";
    protected const string Like = "like";
    protected const string Feedback = "feedback";
    protected const string Image = "image";
    protected const string GUID = "GUID";
    protected const string TotalImages = "totalImages";
    protected const string IsExistingSpace = "isExistingSpace";
    protected const string SystemValue = "win";

	private readonly IHttpClientFactory _httpClientFactory;

    protected ApiServiceBase(IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
    }

    /// <summary>
    /// The url may be relative to the named client's base address. A null content leaves the
    /// request without a body, and each header goes through Headers.Add, which throws on a
    /// malformed value or a content-only header such as Content-Type.
    /// </summary>
    protected HttpRequestMessage CreateRequest(
        HttpMethod method,
        string url,
        object? content = null,
        Dictionary<string, string>? headers = null)
    {
        var request = new HttpRequestMessage(method, url);

        if (content != null)
        {
            request.Content = JsonContent.Create(content, options: _camelCaseOptions);
        }

        if (headers != null)
        {
            foreach (var header in headers)
            {
                request.Headers.Add(header.Key, header.Value);
            }
        }

        return request;
    }

    /// <summary>
    /// The status check runs before any body read, so an error response never reaches the
    /// deserializer.
    /// </summary>
    protected async Task<T> SendAsync<T>(string clientName, HttpRequestMessage request, CancellationToken cancellationToken)
    {
        using var client = _httpClientFactory.CreateClient(clientName);

        var response = await client.SendAsync(request, cancellationToken);

        #pragma warning disable ProhibitedApis
        response.EnsureSuccessStatusCode();
		#pragma warning restore ProhibitedApis

		string responseContent = await response.Content.ReadAsStringAsync(cancellationToken);

        // Support raw byte[] responses (PDF, image bytes) without JSON deserialization.
        if (typeof(T) == typeof(byte[]))
            return (T)(object)await response.Content.ReadAsByteArrayAsync(cancellationToken);

        // Deserializing the JSON literal null yields null, which is turned into an
        // InvalidOperationException so this method never returns a null T.
        T result = JsonSerializer.Deserialize<T>(responseContent, _camelCaseOptions)
            ?? throw new InvalidOperationException("Deserialization returned null.");

        return result;
    }
    /// <summary>
    /// Used when only success matters; the response body is not read.
    /// </summary>
    protected async Task SendAsync(string clientName, HttpRequestMessage request, CancellationToken cancellationToken)
    {
        using var client = _httpClientFactory.CreateClient(clientName);

        var response = await client.SendAsync(request, cancellationToken);

        #pragma warning disable ProhibitedApis
        response.EnsureSuccessStatusCode();
		#pragma warning restore ProhibitedApis
	}

    /// <summary>
    /// Sends a request using the plain (non-resilience) <see cref="HttpClient"/>.
    /// Use only for external URLs not subject to Polly resilience policy.
    /// </summary>
    protected async Task SendExternalAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // Takes the factory's unnamed default client rather than one of the named clients, so
        // their base addresses do not apply and the request needs an absolute URL.
        using var client = _httpClientFactory.CreateClient();

        var response = await client.SendAsync(request, cancellationToken);

        #pragma warning disable ProhibitedApis
        response.EnsureSuccessStatusCode();
        #pragma warning restore ProhibitedApis
    }
}
