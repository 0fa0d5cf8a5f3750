/*
 * Supplies web-view tokens by handing caching, refresh and retry to a CachedTokenProvider. That
 * provider calls FetchTokenAsync with a user token whenever it needs a new web-view token. The
 * options passed to it set a 30-second delay after errors and a one-minute assumed lifetime for
 * tokens that are not JWTs. Callers get a plain string, which is empty whenever the result is not
 * valid.
 */
using Common.Infrastructure.Logics.Loggers;
using Common.Web.Enums;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using System;
using System.Threading.Tasks;

namespace Common.Web.Helpers;

public class WebViewTokenProvider : IWebViewTokenProvider
{
   private const string LogTag = "WebViewToken";

   // Retry delay after a failed fetch.
   private static readonly TimeSpan ErrorRetryDelay = TimeSpan.FromSeconds(30);

   // Assumed lifetime of a web-view token that is not a JWT.
   private static readonly TimeSpan NonJwtTokenLifetime = TimeSpan.FromMinutes(1);

   private readonly EvderiaAPIHelper _evderiaApiHelper;
   private readonly CachedTokenProvider _provider;

   public WebViewTokenProvider(ILicenseChecker licenseChecker, EvderiaAPIHelper evderiaApiHelper)
   {
      _evderiaApiHelper = evderiaApiHelper;
      _provider = new CachedTokenProvider(
         new CachedTokenProviderOptions(LogTag, Log.Info, ErrorRetryDelay, NonJwtTokenLifetime),
         licenseChecker,
         FetchTokenAsync);
   }

   public Task<string> GetTokenAsync() => GetTokenAsync(forceRefresh: false);

   public Task<string> RefreshTokenAsync() => GetTokenAsync(forceRefresh: true);

   public string GetPersonalizedUrl(string link, string webViewToken)
   {
      // The helper takes the token first and the link second, the reverse of this method's
      // parameter order.
      return _evderiaApiHelper.GetWebViewUrl(webViewToken, link);
   }

   private async Task<string> GetTokenAsync(bool forceRefresh)
   {
      var tokenResult = await _provider.GetTokenAsync(forceRefresh).ConfigureAwait(false);
      return tokenResult.IsValid ? tokenResult.Token : string.Empty;
   }

   /// <summary>
   /// Fetches the web-view token for the given user token. An empty result is reported as a
   /// <see cref="TokenFailureReasonEnum.ServerRejected"/> failure.
   /// </summary>
   private async Task<TokenResult> FetchTokenAsync(string userToken)
   {
      var webViewToken = await _evderiaApiHelper.GetWebViewTokenAsync(userToken).ConfigureAwait(false);

      // IsNullOrEmpty lets a whitespace-only token through, but TokenResult.Success then turns it
      // into an Empty failure, so callers still receive an empty string.
      return string.IsNullOrEmpty(webViewToken)
         ? TokenResult.Failure(TokenFailureReasonEnum.ServerRejected,
            "web view token endpoint returned no token")
         : TokenResult.Success(webViewToken);
   }
}
