/*
 * Supplies a cached cloud access token for the signed-in user. It refreshes the token through the
 * license checker when the token is missing, near its stored expiry, or rejected by the JWT time
 * check. The token and its expiry are encrypted into a file in the app settings folder so a new
 * instance can reuse them, and both are dropped on logout or invalidation. A semaphore serializes
 * refreshes, a 60-second error cooldown and a 20-minute forced-refresh cooldown throttle them, and
 * a generation counter discards tokens fetched before an invalidation.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Common.Files.Helpers;
using Common.Web.Cloud.DataModels;
using Common.Web.Licensing;
using Common.Web.Constants;
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Web.Helpers
{
    public class TokenProvider
    {
        private const string TokenCacheFileName = "cloudtoken.dat";

        /// <summary>
        /// A token counts as due for refresh this long before its stored expiry, and a cached token
        /// is loaded from disk only if it has more than this left.
        /// </summary>
        private static readonly TimeSpan PreExpirationBuffer = TimeSpan.FromMinutes(5);
        /// <summary>
        /// Used when the auth response gives neither an absolute nor a relative expiry.
        /// </summary>
        private static readonly TimeSpan DefaultTokenExpiry = TimeSpan.FromHours(2);
        /// <summary>
        /// After a failed refresh, further attempts are skipped for this long; it is also the wait
        /// after a 429 response that carries no retry delay.
        /// </summary>
        private static readonly TimeSpan ErrorRetryDelay = TimeSpan.FromSeconds(60);
        /// <summary>
        /// ForceRefreshAsync replaces a still-valid token only after this much time has passed
        /// since the last attempt.
        /// </summary>
        private static readonly TimeSpan ForceRefreshCooldown = TimeSpan.FromMinutes(20);

        private readonly ILicenseChecker _licenseChecker;
        private readonly IPathsProvider _pathsProvider;
        /// <summary>
        /// Serializes whole refreshes, including the awaited auth call, which a lock statement
        /// cannot span.
        /// </summary>
        private readonly SemaphoreSlim _lock = new(1, 1);
        /// <summary>
        /// Guards the token fields and _generation so that an invalidation and the end of a refresh
        /// cannot interleave.
        /// </summary>
        private readonly object _sync = new();
        /// <summary>
        /// Bumped on each invalidation; a refresh compares it with the value it captured before its
        /// auth call and rejects a stale result.
        /// </summary>
        private int _generation;

        private string _token;
        /// <summary>
        /// These issued and expiry times are parsed from the token itself and checked by
        /// JwtDateTimeHelper, in addition to _expiresAtUtc, which comes from the auth response or
        /// the cache file.
        /// </summary>
        private DateTime _tokenIssuedAtUtc = DateTime.MinValue;
        private DateTime _tokenExpiresAtUtc = DateTime.MinValue;
        private DateTime _expiresAtUtc = DateTime.MinValue;
        /// <summary>
        /// Set as each real refresh attempt starts, whether or not it succeeds, and measured
        /// against by the forced-refresh cooldown.
        /// </summary>
        private DateTime _lastRefreshAttemptUtc = DateTime.MinValue;
        /// <summary>
        /// MinValue means no error cooldown is active; reset on success and set on any failure.
        /// </summary>
        private DateTime _lastFailedAttemptUtc = DateTime.MinValue;

        public TokenProvider(ILicenseChecker licenseChecker, IPathsProvider pathsProvider)
        {
            _licenseChecker = licenseChecker;
            _pathsProvider = pathsProvider;
            _licenseChecker.UserLogOut += OnUserLogOut;
            // Reads and decrypts the cache file synchronously during construction; any failure
            // only logs a warning and leaves the provider without a token.
            TryLoadPersistedToken();
        }

        public async Task<string> GetTokenAsync()
        {
            // Bypasses the forced-refresh cooldown but not the signed-in check or the error
            // cooldown, so the returned token can still be null or already due for refresh.
            if (ShouldRefresh())
            {
                await RefreshTokenAsync(ignoreCooldown: true).FreeContext();
            }

            return _token;
        }

        public async Task ForceRefreshAsync()
        {
            // E.g. a token valid for another hour with the last attempt 10 minutes ago is left
            // alone; after 25 minutes it is refreshed anyway.
            if (!ShouldRefresh() && !IsForceRefreshDue())
            {
                Log.CloudInfo($"[CloudToken] ForceRefresh skipped — token valid until {_expiresAtUtc:u}, last attempt {_lastRefreshAttemptUtc:u}");
                return;
            }

            await RefreshTokenAsync(ignoreCooldown: false).FreeContext();
        }

        public void InvalidateToken()
        {
            lock (_sync)
            {
                // Runs under _sync so that a refresh which already captured the old generation
                // discards its result instead of restoring a token. The attempt timestamps are
                // kept, so an active error cooldown still applies afterwards.
                _generation++;
                _token = null;
                _expiresAtUtc = DateTime.MinValue;
                _tokenExpiresAtUtc = DateTime.MinValue;
                _tokenIssuedAtUtc = DateTime.MinValue;
                TryDeletePersistedToken();
            }
            Log.CloudInfo("[CloudToken] Token invalidated");
        }

        public bool ShouldRefresh()
        {
            // E.g. with a stored expiry of 12:00 and the time now 11:56, 11:56 >= 11:55, so a
            // refresh is due even though the token has not expired.
            return string.IsNullOrEmpty(_token)
                   || _expiresAtUtc <= DateTime.MinValue
                   || DateTime.UtcNow >= _expiresAtUtc - PreExpirationBuffer
                   || !IsJwtTokenValid();
        }

        private bool IsJwtTokenValid()
        {
            return JwtDateTimeHelper.IsTokenTimeValid(_tokenIssuedAtUtc, _tokenExpiresAtUtc, DateTime.UtcNow);
        }

        private bool IsForceRefreshDue()
        {
            return DateTime.UtcNow >= _lastRefreshAttemptUtc + ForceRefreshCooldown;
        }

        private bool IsErrorCooldownExpired()
        {
            // E.g. a failure at 10:00:00 blocks retries at 10:00:45 and allows them from 10:01:00.
            return _lastFailedAttemptUtc == DateTime.MinValue
                   || DateTime.UtcNow >= _lastFailedAttemptUtc + ErrorRetryDelay;
        }

        private async Task RefreshTokenAsync(bool ignoreCooldown)
        {
            // Checked before the semaphore is taken, so callers with no user, or inside the error
            // cooldown, return at once without queueing.
            if (!_licenseChecker.IsUserExist)
            {
                Log.CloudInfo("[CloudToken] No user signed in, skipping token refresh");
                return;
            }

            if (!IsErrorCooldownExpired())
            {
                var remaining = (_lastFailedAttemptUtc + ErrorRetryDelay) - DateTime.UtcNow;
                Log.CloudInfo($"[CloudToken] Refresh skipped — error cooldown active, retry in {remaining.TotalSeconds:F0}s");
                return;
            }

            await _lock.WaitAsync().FreeContext();
            try
            {
                // Checked again after waiting, because a caller that held the semaphore in the
                // meantime may have refreshed the token or failed.
                if (!IsErrorCooldownExpired())
                {
                    return;
                }

                // With ignoreCooldown, only need matters; otherwise a refresh also happens once
                // the forced-refresh cooldown has elapsed.
                if (ignoreCooldown)
                {
                    if (!ShouldRefresh())
                    {
                        return;
                    }
                }
                else if (!ShouldRefresh() && !IsForceRefreshDue())
                {
                    return;
                }

                // Recorded before the call, so a failed attempt also starts the forced-refresh
                // cooldown.
                _lastRefreshAttemptUtc = DateTime.UtcNow;
                var cacheInfo = _expiresAtUtc > DateTime.UtcNow
                    ? (_expiresAtUtc - DateTime.UtcNow).ToString(@"hh\:mm\:ss")
                    : "expired/none";
                Log.CloudInfo($"[CloudToken] Requesting new token from auth server (current expires in {cacheInfo})");
                // Captured before awaiting, so an invalidation during the call can be detected
                // afterwards.
                int generation = _generation;
                var authResult = await _licenseChecker.GetUserAuthResultAsync().FreeContext();

                // On a 429 response, waits Retry-After seconds, or 60 when absent, then retries
                // once while still holding the semaphore, so other refreshers wait too.
                if (authResult?.HttpStatusCode == HttpStatusCode.TooManyRequests)
                {
                    var retryDelay = authResult.RetryAfterSeconds ?? (int)ErrorRetryDelay.TotalSeconds;
                    Log.CloudInfo($"[CloudToken] 429 Too Many Requests. Retrying after {retryDelay}s");
                    await Task.Delay(TimeSpan.FromSeconds(retryDelay)).FreeContext();
                    authResult = await _licenseChecker.GetUserAuthResultAsync().FreeContext();
                }

                // A null result or null Data is handled as a failed response below.
                var tokenInfo = authResult?.Data;

                if (tokenInfo?.IsSuccessful == true && !string.IsNullOrWhiteSpace(tokenInfo.Token))
                {
                    // A token requested before an invalidation belongs to the signed-out user and
                    // is neither kept nor persisted.
                    lock (_sync)
                    {
                        if (generation != _generation)
                        {
                            // Returning here still runs finally, which releases the semaphore, and
                            // neither marks a failure nor logs.
                            return;
                        }

                        _token = tokenInfo.Token;
                        _expiresAtUtc = CalculateExpiryUtc(tokenInfo);
                        var parsedTimestamps = JwtDateTimeHelper.ParseTokenTimestamps(tokenInfo.Token);
                        _tokenIssuedAtUtc = parsedTimestamps.IssuedAtUtc;
                        _tokenExpiresAtUtc = parsedTimestamps.ExpiresAtUtc;
                        TryPersistToken();
                    }
                    _lastFailedAttemptUtc = DateTime.MinValue;
                    var refreshedRemaining = _expiresAtUtc - DateTime.UtcNow;
                    Log.CloudInfo($"[CloudToken] Token refreshed successfully. Expires at {_expiresAtUtc:u} (in {refreshedRemaining.TotalMinutes:F1} min)");
                }
                else
                {
                    // Starts the 60-second error cooldown that the next refresh checks first.
                    _lastFailedAttemptUtc = DateTime.UtcNow;
                    Log.CloudInfo($"[CloudToken] Token refresh FAILED — server response: success={tokenInfo?.IsSuccessful}, hasToken={!string.IsNullOrWhiteSpace(tokenInfo?.Token)}. Next retry after {ErrorRetryDelay.TotalSeconds:F0}s");
                    Log.Warning("Failed to refresh cloud token - invalid response");
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the auth call, the delay or token parsing also start the error
                // cooldown instead of reaching the caller.
                _lastFailedAttemptUtc = DateTime.UtcNow;
                Log.CloudInfo($"[CloudToken] Token refresh EXCEPTION: {ex.Message}. Next retry after {ErrorRetryDelay.TotalSeconds:F0}s");
                Log.Error("Exception during cloud token refresh", ex);
            }
            finally
            {
                _lock.Release();
            }
        }

        private static DateTime CalculateExpiryUtc(UserAuthDataModel auth)
        {
            // Priority is the absolute ExpiresAt in Unix seconds, then ExpiresIn relative to now,
            // then the two-hour default, and zero or negative values are skipped. E.g. ExpiresIn
            // 3600 received at 10:00 UTC gives 11:00 UTC.
            if (auth.ExpiresAt.HasValue && auth.ExpiresAt.Value > 0)
            {
                return DateTimeOffset.FromUnixTimeSeconds(auth.ExpiresAt.Value).UtcDateTime;
            }

            if (auth.ExpiresIn.HasValue && auth.ExpiresIn.Value > 0)
            {
                return DateTime.UtcNow.AddSeconds(auth.ExpiresIn.Value);
            }

            return DateTime.UtcNow.Add(DefaultTokenExpiry);
        }

        private string GetTokenCachePath()
        {
            // Returns null when the provider or folder is missing, which makes every persist, load
            // and delete do nothing.
            var folder = _pathsProvider?.GetAppSettingsFolder();
            if (!string.IsNullOrEmpty(folder))
            {
                return Path.Combine(folder, TokenCacheFileName);
            }

            return null;
        }

        /// <summary>
        /// Called inside _sync during a refresh, so the file gets exactly the token and expiry that
        /// were just stored.
        /// </summary>
        private void TryPersistToken()
        {
            try
            {
                var cachePath = GetTokenCachePath();
                if (cachePath == null || string.IsNullOrEmpty(_token))
                {
                    return;
                }

                // The payload is "<unix seconds>|<token>", encrypted by CryptHelper; e.g. an
                // expiry one hour after the Unix epoch is written as 3600|token.
                var expiryUnix = new DateTimeOffset(_expiresAtUtc).ToUnixTimeSeconds();
                var payload = $"{expiryUnix}|{_token}";
                var encrypted = CryptHelper.Encrypt(payload, SpecialConsts.MD5HashKey);
                if (encrypted != null)
                {
                    File.WriteAllText(cachePath, encrypted);
                    Log.CloudInfo("[CloudToken] Token persisted to disk");
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Failed to persist cloud token", ex);
            }
        }

        private void TryLoadPersistedToken()
        {
            try
            {
                var cachePath = GetTokenCachePath();
                if (cachePath == null || !File.Exists(cachePath))
                {
                    return;
                }

                var encrypted = File.ReadAllText(cachePath);
                var decrypted = CryptHelper.Decrypt(encrypted, SpecialConsts.MD5HashKey);
                if (string.IsNullOrEmpty(decrypted))
                {
                    return;
                }

                // Splits at the first '|', so a token that contains '|' survives intact; an index
                // of 0 or -1 means there is no expiry prefix, and the file is ignored.
                var separatorIndex = decrypted.IndexOf('|');
                if (separatorIndex <= 0)
                {
                    return;
                }

                var expiryUnixString = decrypted.Substring(0, separatorIndex);
                var token = decrypted.Substring(separatorIndex + 1);
                if (!long.TryParse(expiryUnixString, out var expiryUnix) || string.IsNullOrEmpty(token))
                {
                    return;
                }

                // E.g. exactly 5 minutes left fails the strict check below and the token is not
                // loaded; 6 minutes left loads it.
                var expiryUtc = DateTimeOffset.FromUnixTimeSeconds(expiryUnix).UtcDateTime;
                var remainingValidity = expiryUtc - DateTime.UtcNow;

                // Only load token if significantly outside its PreExpirationBuffer of 5 minutes
                if (remainingValidity > PreExpirationBuffer)
                {
                    _token = token;
                    _expiresAtUtc = expiryUtc;
                    var parsedTimestamps = JwtDateTimeHelper.ParseTokenTimestamps(token);
                    _tokenIssuedAtUtc = parsedTimestamps.IssuedAtUtc;
                    _tokenExpiresAtUtc = parsedTimestamps.ExpiresAtUtc;
                    Log.CloudInfo($"[CloudToken] Loaded persisted token from disk — valid for {remainingValidity.TotalMinutes:F1} more minutes");
                }
                else
                {
                    Log.CloudInfo($"[CloudToken] Persisted token is expired or about to expire (remaining: {remainingValidity.TotalSeconds:F0}s) — will request a new one");
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Failed to load persisted cloud token", ex);
            }
        }

        /// <summary>
        /// Handler for the license checker's UserLogOut event, subscribed in the constructor.
        /// </summary>
        private void OnUserLogOut()
        {
            InvalidateToken();
            TryDeletePersistedToken();
        }

        private void TryDeletePersistedToken()
        {
            try
            {
                var cachePath = GetTokenCachePath();
                // Delete failures are only logged, so invalidation goes ahead whether or not the
                // file is removed.
                if (cachePath != null && File.Exists(cachePath))
                {
                    File.Delete(cachePath);
                    Log.CloudInfo("[CloudToken] Persisted token deleted on logout");
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Failed to delete persisted cloud token", ex);
            }
        }
    }
}
