/*
 * Expands short links by requesting them and reading the Location header of the response, caching
 * each result per URL string for the life of the instance. A URL that is not absolute, or whose
 * host differs from the configured short-link host (compared case-insensitively), is returned
 * unchanged without any request.
 */
using System;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.Interfaces;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Web.Helpers;

/// <summary>
/// Resolves short links on the <see cref="IOnlineUrlsBase.ShortLinkHost"/> host into their destination
/// by reading the redirect location.
/// </summary>
public class ShortLinkResolver : IShortLinkResolver
{
   private readonly IHttpClientFactory _httpClientFactory;
   private readonly IOnlineUrls _urls;
   private readonly ConcurrentDictionary<string, string> _resolvedUrls = new();

   public ShortLinkResolver(IHttpClientFactory httpClientFactory, IOnlineUrls urls)
   {
      _httpClientFactory = httpClientFactory;
      _urls = urls;
   }

   public async Task<string> ResolveAsync(string url, CancellationToken cancellationToken = default)
   {
      if (!IsShortLink(url))
      {
         return url;
      }

      // Cache keys are the exact input strings, so the same link written differently, for example
      // with another path casing, is fetched again.
      if (_resolvedUrls.TryGetValue(url, out var resolvedUrl))
      {
         return resolvedUrl;
      }

      // A failed request or a response without Location throws from here, so nothing is cached and
      // the next call tries again.
      resolvedUrl = await GetRedirectLocationAsync(url, cancellationToken).ConfigureAwait(false);
      _resolvedUrls[url] = resolvedUrl;

      Log.Info($"ShortLink: '{url}' resolved to '{resolvedUrl}'.");

      return resolvedUrl;
   }

   private bool IsShortLink(string url)
   {
      return Uri.TryCreate(url, UriKind.Absolute, out var uri) &&
         string.Equals(uri.Host, _urls.ShortLinkHost, StringComparison.OrdinalIgnoreCase);
   }

   private async Task<string> GetRedirectLocationAsync(string shortLink, CancellationToken cancellationToken)
   {
      using var client = _httpClientFactory.CreateClient(_urls.ShortLinkClientName);

      using var request = new HttpRequestMessage(HttpMethod.Get, shortLink);
      // Only the headers are needed, so the call completes once they arrive, without buffering the
      // body.
      using var response = await client
         .SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken)
         .ConfigureAwait(false);

      var location = response.Headers.Location;

      if (location == null)
      {
         throw new HttpRequestException($"Short link '{shortLink}' returned {(int)response.StatusCode} without a redirect.");
      }

      return (location.IsAbsoluteUri ? location : new Uri(new Uri(shortLink), location)).ToString();
   }
}
