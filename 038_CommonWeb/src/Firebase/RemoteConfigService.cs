/*
 * Fetches remote config entries over HTTP and serves them as strings, bools or ints.
 * FetchAndActivateAsync loads the embedded config and obtains an installation auth token. That
 * token is reused while fresh, or else refreshed with a stored refresh token or obtained by
 * registering a new installation. It then posts the fetch request and replaces the active
 * dictionary. Installation id, tokens and expiry live in fields and are saved as JSON through the
 * injected delegates after each change. A semaphore serialises fetches, and once one succeeds
 * IsFetched stops further ones; getters start a fetch while nothing has been fetched.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Common.Settings.Trace;
using Common.Settings.Trace.DataModels;
using Common.Web.DataModels;
using Common.Web.Helpers;

namespace Common.Web.Firebase;

public class RemoteConfigService
{
    private const string InstallationsBaseUrl = "https://firebaseinstallations.googleapis.com/v1";
    private const string ConfigBaseUrl = "https://firebaseremoteconfig.googleapis.com/v1";
    private const string EntriesJsonProperty = "entries";
    /// <summary>
    /// Name of the credential entry under which the public constructor reads and writes stored
    /// installation credentials.
    /// </summary>
    private const string CredentialTarget = "SydalinNeo_Firebase";
    private const string SdkVersion = "a:1.0.0";
    /// <summary>
    /// Sent as authVersion on registration and also used as the Authorization scheme for token
    /// refresh.
    /// </summary>
    private const string AuthVersion = "FIS_v2";
    private const string ApiKeyHeader = "x-goog-api-key";
    private const string InstallationsAuthHeader = "x-goog-firebase-installations-auth";
    /// <summary>
    /// Seconds; applies only to the shared default client, not to an injected one.
    /// </summary>
    private const double Timeout = 5.0;
    /// <summary>
    /// Lifetime in seconds assumed when a token response has no parsable expiresIn.
    /// </summary>
    private const int DefaulTokenLifetime = 3600;
    private readonly IDebugSettingsProvider _debugSettingsProvider;

    /// <summary>
    /// Static, so every instance built with the public constructor shares one client and its
    /// timeout.
    /// </summary>
    private static readonly HttpClient DefaultHttpClient = new()
    {
        Timeout = TimeSpan.FromSeconds(Timeout)
    };

    private readonly HttpClient _httpClient;
    private readonly Func<FirebaseConfig> _loadGoogleService;
    private readonly Func<string> _loadCredentials;
    private readonly Action<string> _saveCredentials;

    /// <summary>
    /// Set only after a fetch response parses successfully; a failed or skipped fetch leaves it
    /// false, so the next call tries again.
    /// </summary>
    public bool IsFetched { get; private set; }

    private string _fid;
    private string _authToken;
    private string _refreshToken;
    private DateTime _tokenExpiry;
    private FeatureToggling _featureToggling;
    private FirebaseConfig _googleService;

    /// <summary>
    /// Production wiring: the embedded config file, the shared HTTP client, and credential storage
    /// under CredentialTarget.
    /// </summary>
    public RemoteConfigService(IDebugSettingsProvider debugSettingsProvider)
        : this(debugSettingsProvider, DefaultHttpClient,
            FirebaseConfig.FromEmbeddedResource,
            () => CredentialManagerHelper.Load(CredentialTarget),
            raw => CredentialManagerHelper.Save(CredentialTarget, raw))
    {
    }

    /// <summary>
    /// Lets callers supply their own HTTP client and config and credential sources, for example
    /// stubs.
    /// </summary>
    internal RemoteConfigService(IDebugSettingsProvider debugSettingsProvider,
        HttpClient httpClient,
        Func<FirebaseConfig> loadGoogleService,
        Func<string> loadCredentials,
        Action<string> saveCredentials)
    {
        _debugSettingsProvider = debugSettingsProvider;
        _httpClient = httpClient;
        _loadGoogleService = loadGoogleService;
        _loadCredentials = loadCredentials;
        _saveCredentials = saveCredentials;
    }

    /// <summary>
    /// Allows one fetch at a time, so concurrent callers don't register or refresh installations in
    /// parallel.
    /// </summary>
    private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);
    /// <summary>
    /// Replaced as a whole on each successful fetch rather than modified, so readers see either the
    /// old or the new set of entries.
    /// </summary>
    private Dictionary<string, string> _active = new();

    public async Task FetchAndActivateAsync()
    {
        await _lock.WaitAsync().FreeContext();

        // A caller that waited behind a successful fetch returns here without another request; the
        // lock is released by hand because this exit is outside the try.
        if (IsFetched)
        {
            _lock.Release();
            return;
        }

        try
        {
            // Runs again on every call while the config is missing, so each later call re-checks
            // the resource.
            if (_googleService == null)
            {
                InitGoogleService();
            }

            if (_googleService == null)
            {
                Log.FirebaseInfo("[Firebase:RC] Skipping fetch — Firebase not configured");
                return;
            }

            // Exceptions from registration or refresh land in the catch below and leave IsFetched
            // false.
            var authToken = await GetAuthTokenAsync().ConfigureAwait(false);

            Log.FirebaseInfo($"[Firebase:RC] Fetching Remote Config (FID={_fid}, project={_googleService?.ProjectId})");

            // Returns null for failures that have no HTTP status, which skips the retry.
            var status = await SendFetchRequestAsync(authToken).ConfigureAwait(false);

            // Only these two statuses trigger the retry; the status of the second attempt is not
            // checked, and a repeated failure just leaves IsFetched false.
            if (status is HttpStatusCode.Unauthorized or HttpStatusCode.Forbidden)
            {
                Log.FirebaseInfo($"[Firebase:RC] Auth token rejected ({(int)status.Value}) — requesting a new one and retrying once");
                InvalidateAuthToken();
                authToken = await GetAuthTokenAsync().ConfigureAwait(false);
                await SendFetchRequestAsync(authToken).ConfigureAwait(false);
            }

            // Counts whatever is active, which is the previous set if no attempt succeeded.
            Log.FirebaseInfo($"[Firebase:RC] Fetched {_active.Count} keys");
        }
        catch (Exception e)
        {
            Log.FirebaseInfo($"[Firebase:RC] Failed to fetch Remote Config: {e}");
            Log.Error("Exception during fetch firebase config", e);
        }
        finally
        {
            _lock.Release();
        }
    }

    /// <summary>
    /// A missing key and a failed fetch both give an empty string; each call made while unfetched
    /// starts a new fetch attempt.
    /// </summary>
    public async Task<string> GetStringAsync(string key)
    {
        if (!IsFetched)
        {
            await FetchAndActivateAsync();
        }

        return _active.TryGetValue(key, out var val) ? val : string.Empty;
    }

    public async Task<bool> GetBoolAsync(string key, bool fallback = false)
    {
        var value = await GetStringAsync(key).ConfigureAwait(false);
        // bool.TryParse accepts true or false in any letter case; an empty or other value such as
        // "yes" returns fallback.
        return bool.TryParse(value, out var result) ? result : fallback;
    }

    public async Task<int> GetIntAsync(string key, int fallback = 0)
    {
        var str = await GetStringAsync(key).ConfigureAwait(false);
        // For example, "42" gives 42, while "4.2", an out-of-range number or a missing key gives
        // fallback.
        return int.TryParse(str, out var val) ? val : fallback;
    }

    private async Task<HttpStatusCode?> SendFetchRequestAsync(string authToken)
    {
        // The API key goes in the query string here, whereas installation requests send it as a
        // header.
        var url = $"{ConfigBaseUrl}/projects/{_googleService?.ProjectId}/namespaces/firebase:fetch?key={_googleService?.ApiKey}";

        // appInstanceId is the installation id, and languageCode is the current UI culture's
        // two-letter code, such as en for English cultures.
        var body = new
        {
            appId = _googleService?.AppId,
            appInstanceId = _fid,
            languageCode = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
        };

        var json = JsonSerializer.Serialize(body);

        using var request = new HttpRequestMessage(HttpMethod.Post, url)
        {
            Content = new StringContent(json, Encoding.UTF8, "application/json")
        };
        request.Headers.Add(InstallationsAuthHeader, authToken);

        try
        {
            using var response = await _httpClient.SendAsync(request).ConfigureAwait(false);
            var responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            // Thrown here so the catch below can pass the status code back to the caller.
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpRequestException($"Firebase {(int)response.StatusCode}: {responseBody}", null,
                    response.StatusCode);
            }

            // Replaced only after a successful response parses, so a failed fetch keeps the
            // earlier entries.
            _active = ParseEntries(responseBody);
            IsFetched = true;
            return response.StatusCode;
        }
        catch (Exception e)
        {
            Log.FirebaseInfo($"[Firebase:RC] Failed to fetch Remote Config: {e}");
            // Failures without an HTTP status, such as malformed JSON or a timeout, return null;
            // HTTP failures return their status.
            return (e as HttpRequestException)?.StatusCode;
        }
    }

    /// <summary>
    /// Clearing the expiry marks the token as expired. Saving writes the cleared token, so storage
    /// no longer holds the rejected one.
    /// </summary>
    private void InvalidateAuthToken()
    {
        _authToken = null;
        _tokenExpiry = DateTime.MinValue;
        SaveToStorage();
    }

    /// <summary>
    /// A response without entries yields an empty dictionary; JSON null values become empty
    /// strings, while other non-string values make GetString throw.
    /// </summary>
    private static Dictionary<string, string> ParseEntries(string json)
    {
        var result = new Dictionary<string, string>();
        var doc = JsonSerializer.Deserialize<JsonElement>(json);
        if (doc.TryGetProperty(EntriesJsonProperty, out var entries))
        {
            foreach (var prop in entries.EnumerateObject())
            {
                result[prop.Name] = prop.Value.GetString() ?? "";
            }
        }

        return result;
    }

    /// <summary>
    /// Must run before any token work because ParseAuthToken and LoadFromStorage read
    /// _featureToggling; that field is set even when the config is missing.
    /// </summary>
    private void InitGoogleService()
    {
        _featureToggling = _debugSettingsProvider.GetSettings().FeatureToggling;
        _googleService = _loadGoogleService.Invoke();
        if (_googleService == null)
        {
            Log.FirebaseInfo("[Firebase] google-services.json not found — Firebase disabled");
            return;
        }

        Log.FirebaseInfo($"[Firebase] Init: ProjectId={_googleService?.ProjectId}, AppId={_googleService?.AppId}, PackageName={_googleService?.PackageName}");
    }

    /// <summary>
    /// A cached token is reused until five minutes before expiry. Otherwise stored credentials are
    /// reloaded and a new token is always requested: by refresh when a refresh token exists, or by
    /// registration when not.
    /// </summary>
    private async Task<string> GetAuthTokenAsync()
    {
        if (_authToken != null && !IsTokenExpired())
        {
            return _authToken;
        }

        LoadFromStorage();

        if (_refreshToken == null)
        {
            await RegisterAsync().ConfigureAwait(false);
        }
        else
        {
            try
            {
                await RefreshTokenAsync().ConfigureAwait(false);
            }
            catch (HttpRequestException ex) when (ex.StatusCode is HttpStatusCode.BadRequest or HttpStatusCode.NotFound or HttpStatusCode.Conflict)
            {
                // These statuses mean the stored installation can no longer be refreshed, so a new
                // one replaces it; any other error propagates to the caller.
                Log.FirebaseInfo($"[Firebase] Refresh token invalid (HTTP {(int?)ex.StatusCode}), registering a new installation");
                _refreshToken = null;
                await RegisterAsync().ConfigureAwait(false);
            }
        }

        return _authToken;
    }

    /// <summary>
    /// Creates a new installation; on success the fid, refresh token and auth token are all
    /// replaced and persisted together.
    /// </summary>
    private async Task RegisterAsync()
    {
        var req = BuildInstallationsRequest(HttpMethod.Post,
            $"{InstallationsBaseUrl}/projects/{_googleService?.ProjectId}/installations",
            new
            {
                appId = _googleService?.AppId,
                authVersion = AuthVersion,
                sdkVersion = SdkVersion
            });

        var el = await SendInstallationsAsync(req).ConfigureAwait(false);

        var fid = GetStringProperty(el, "fid");
        var refreshToken = GetStringProperty(el, "refreshToken");
        // All three must be present; otherwise nothing in memory or in storage changes.
        if (string.IsNullOrEmpty(fid)
            || string.IsNullOrEmpty(refreshToken)
            || !el.TryGetProperty("authToken", out var authTokenElement))
        {
            throw new InvalidDataException("[Firebase] Registration response has no fid, refreshToken or authToken, nothing saved");
        }

        // Parsed before the fid and refresh token are assigned, so a missing token string also
        // aborts without half-updating state.
        ParseAuthToken(authTokenElement);
        _fid = fid;
        _refreshToken = refreshToken;
        SaveToStorage();
        Log.FirebaseInfo($"[Firebase] Registered new installation, FID={_fid}");
    }

    private async Task RefreshTokenAsync()
    {
        const string fisTokenPrefix = AuthVersion;
        var req = BuildInstallationsRequest(HttpMethod.Post,
            $"{InstallationsBaseUrl}/projects/{_googleService?.ProjectId}/installations/{_fid}/authTokens:generate",
            new { installation = new { sdkVersion = SdkVersion } });
        // Refresh authenticates with the FIS_v2 scheme and the refresh token in the Authorization
        // header, and the URL needs the stored fid.
        req.Headers.Authorization = new(fisTokenPrefix, _refreshToken);

        var el = await SendInstallationsAsync(req).ConfigureAwait(false);
        // Here the response body is the token object itself, whereas registration nests it under
        // authToken.
        ParseAuthToken(el);
        SaveToStorage();
    }

    /// <summary>
    /// Every installations request carries the API key header; any further auth is added by the
    /// caller.
    /// </summary>
    private HttpRequestMessage BuildInstallationsRequest(HttpMethod method, string url, object body)
    {
        var json = JsonSerializer.Serialize(body);
        return new(method, url)
        {
            Content = new StringContent(json, Encoding.UTF8, "application/json"),
            Headers =
            {
                { ApiKeyHeader, _googleService?.ApiKey }
            }
        };
    }

    /// <summary>
    /// Non-success statuses become an HttpRequestException with the status attached, which the
    /// exception filter in GetAuthTokenAsync inspects.
    /// </summary>
    private async Task<JsonElement> SendInstallationsAsync(HttpRequestMessage request)
    {
        var response = await _httpClient.SendAsync(request).ConfigureAwait(false);
        var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException($"Firebase {(int)response.StatusCode}: {json}", null,
                response.StatusCode);
        }

        return JsonSerializer.Deserialize<JsonElement>(json);
    }

    private void ParseAuthToken(JsonElement el)
    {
        var token = GetStringProperty(el, "token");
        if (string.IsNullOrEmpty(token))
        {
            throw new InvalidDataException("[Firebase] Response has no auth token, nothing saved");
        }

        _authToken = token;

        // expiresIn is a string such as "3600s"; trimming the s gives 3600, and a missing or
        // unparsable value falls back to DefaulTokenLifetime.
        var expiresInSeconds = int.TryParse(GetStringProperty(el, "expiresIn")?.TrimEnd('s'), out var seconds) ? seconds : DefaulTokenLifetime;

        _tokenExpiry = DateTime.UtcNow.AddSeconds(expiresInSeconds);
        // The token text goes into the log only when the debug toggle is on.
        var tokenLog = _featureToggling.TokenLogEnable
            ? ".\nNew token : " + _authToken
            : "";

        Log.FirebaseInfo($"[Firebase] Token refreshed{tokenLog} (expires {_tokenExpiry:u})");
    }

    /// <summary>
    /// Returns null unless the element is an object whose named property is a JSON string.
    /// </summary>
    private static string GetStringProperty(JsonElement el, string name)
    {
        return el.ValueKind == JsonValueKind.Object
               && el.TryGetProperty(name, out var value)
               && value.ValueKind == JsonValueKind.String
            ? value.GetString()
            : null;
    }

    private bool IsTokenExpired()
    {
        // Five-minute margin: a token issued with a 3600-second lifetime counts as expired 55
        // minutes later.
        return DateTime.UtcNow >= _tokenExpiry.AddMinutes(-5);
    }

    /// <summary>
    /// Empty storage leaves the current fields unchanged. A stored expiry that doesn't parse
    /// becomes DateTime.MinValue. Unreadable JSON is logged and not rethrown.
    /// </summary>
    private void LoadFromStorage()
    {
        var raw = _loadCredentials.Invoke();
        if (string.IsNullOrEmpty(raw))
        {
            return;
        }

        try
        {
            var data = JsonSerializer.Deserialize<FirebaseStorageData>(raw);
            _fid = data.Fid;
            _authToken = data.AuthToken;
            _refreshToken = data.RefreshToken;
            DateTime.TryParse(data.TokenExpiry, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out _tokenExpiry);
            var tokenLog = _featureToggling.TokenLogEnable
                ? ", Token=" + _authToken
                : "";

            Log.FirebaseInfo($"[Firebase] Loaded credentials from Credential Manager (FID={_fid}{tokenLog})");
        }
        catch (Exception e)
        {
            Log.Error(e);
        }
    }

    /// <summary>
    /// Writes all four fields together; the round-trip format O is what LoadFromStorage parses back
    /// as UTC.
    /// </summary>
    private void SaveToStorage()
    {
        var json = JsonSerializer.Serialize(new FirebaseStorageData
        {
            Fid = _fid,
            AuthToken = _authToken,
            RefreshToken = _refreshToken,
            TokenExpiry = _tokenExpiry.ToString("O")
        });

        _saveCredentials.Invoke(json);
    }
}
