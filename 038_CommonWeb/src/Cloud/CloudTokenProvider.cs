/*
 * Caches a cloud API token from the license checker and refreshes it in three cases: when no token
 * is held, when it is within five minutes of its computed expiry, or when its JWT timestamps fail
 * validation. GetTokenAsync refreshes on demand and ignores the cooldown, while ForceRefreshAsync
 * refreshes at most once per five-minute cooldown window. A semaphore serializes refreshes and
 * rechecks the condition after waiting, so concurrent callers share one request. A generation
 * counter, bumped on user logout, makes a response that arrives after invalidation be discarded.
 */
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.Cloud.DataModels;
using Common.Web.Helpers;
using Common.Web.Licensing;

namespace Common.Web.Cloud;

public class CloudTokenProvider
{
    /// <summary>
    /// Refresh begins this long before _expiresAtUtc, so an expiry at 12:00 makes ShouldRefresh
    /// true from 11:55.
    /// </summary>
    private static readonly TimeSpan PreExpirationBuffer = TimeSpan.FromMinutes(5);
    private static readonly TimeSpan RefreshCooldown = TimeSpan.FromMinutes(5);
    /// <summary>
    /// Used when the response has neither a positive expires_at nor a positive expires_in.
    /// </summary>
    private static readonly TimeSpan DefaultTokenExpiry = TimeSpan.FromHours(2);

    private readonly SemaphoreSlim _lock = new(1, 1);
    private readonly object _sync = new();
    private readonly ILicenseChecker _licenseChecker;
    /// <summary>
    /// Incremented under _sync by InvalidateToken; a refresh snapshots it before the request and
    /// stores its result only if it is unchanged.
    /// </summary>
    private int _generation;

    /// <summary>
    /// Expiry taken from the response fields, kept separately from the JWT-derived
    /// _tokenExpiresAtUtc.
    /// </summary>
    private DateTime _expiresAtUtc = DateTime.MinValue;
    private DateTime _lastRefreshAttemptUtc = DateTime.MinValue;
    private string? _token;
    private DateTime _tokenExpiresAtUtc = DateTime.MinValue;

    private DateTime _tokenIssuedAtUtc = DateTime.MinValue;

    public CloudTokenProvider(ILicenseChecker licenseChecker)
    {
        _licenseChecker = licenseChecker;
        _licenseChecker.UserLogOut += OnUserLogOut;
    }

    public async Task<string?> GetTokenAsync()
    {
        if (ShouldRefresh())
            await RefreshTokenAsync(true).FreeContext();

        return _token;
    }

    public async Task ForceRefreshAsync()
    {
        if (IsCooldownExpired())
            await RefreshTokenAsync().FreeContext();
    }

    public void InvalidateToken()
    {
        lock (_sync)
        {
            _generation++;
            _token = null;
            _expiresAtUtc = default;
            _tokenExpiresAtUtc = default;
            _tokenIssuedAtUtc = default;
        }
    }

    public bool ShouldRefresh()
    {
        return string.IsNullOrEmpty(_token) ||
               DateTime.UtcNow >= _expiresAtUtc - PreExpirationBuffer ||
               !IsJwtTokenValid();
    }

    private bool IsJwtTokenValid()
    {
        return JwtDateTimeHelper.IsTokenTimeValid(_tokenIssuedAtUtc, _tokenExpiresAtUtc, DateTime.UtcNow);
    }

    private bool IsCooldownExpired()
    {
        return DateTime.UtcNow >= _lastRefreshAttemptUtc + RefreshCooldown;
    }

    private async Task RefreshTokenAsync(bool ignoreCooldown = false)
    {
        // Checked before the semaphore so a cooldown-limited call returns at once instead of
        // queuing.
        if (!ignoreCooldown && !IsCooldownExpired())
            return;

        await _lock.WaitAsync().FreeContext();
        try
        {
            // Rechecked after acquiring the semaphore because a caller that held it may already
            // have refreshed the token or started the cooldown.
            if (ignoreCooldown)
            {
                if (!ShouldRefresh())
                    return;
            }
            else
            {
                if (!IsCooldownExpired())
                    return;
            }

            // Recorded before the request, so a failed or throwing attempt also starts the
            // cooldown.
            _lastRefreshAttemptUtc = DateTime.UtcNow;
            int generation = _generation;

            var auth = await _licenseChecker.GetCloudApiTokenAsync().FreeContext();
            if (auth?.IsSuccessful == true && !string.IsNullOrWhiteSpace(auth.Token))
            {
                // A token requested before an invalidation belongs to the signed-out user and is
                // not kept.
                lock (_sync)
                {
                    if (generation == _generation)
                    {
                        _token = auth.Token;
                        _expiresAtUtc = CalculateExpiryUtc(auth);

                        // Parse JWT timestamps for time validation
                        var (issuedAt, expiresAt) = JwtDateTimeHelper.ParseTokenTimestamps(auth.Token);
                        _tokenIssuedAtUtc = issuedAt;
                        _tokenExpiresAtUtc = expiresAt;
                    }
                }

                return;
            }

            Log.Warning("Failed to refresh cloud token - invalid response");
        }
        catch (Exception ex)
        {
            Log.Error("Exception during cloud token refresh", ex);
        }
        finally
        {
            _lock.Release();
        }
    }

    private static DateTime CalculateExpiryUtc(CloudAuthDataModel auth)
    {
        // ExpiresAt wins when positive; otherwise ExpiresIn 3600 gives now plus one hour, and null
        // or zero for both gives now plus two hours.
        if (auth.ExpiresAt is > 0)
            return DateTimeOffset.FromUnixTimeSeconds(auth.ExpiresAt.Value).UtcDateTime;

        return auth.ExpiresIn is > 0
            ? DateTime.UtcNow.AddSeconds(auth.ExpiresIn.Value)
            : DateTime.UtcNow.Add(DefaultTokenExpiry);
    }

    private void OnUserLogOut()
    {
        InvalidateToken();
    }
}
