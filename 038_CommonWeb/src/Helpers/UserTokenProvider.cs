/*
 * Caches a user API token from the license checker and requests a new one when none is held or its
 * JWT exp claim is less than one minute away. A semaphore serializes requests. A generation
 * counter, bumped when the license checker reports a user change, makes a token fetched before
 * that change be dropped.
 */
using System.IdentityModel.Tokens.Jwt;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.Licensing;

namespace Common.Web.Helpers;

public class UserTokenProvider
{
    private readonly ILicenseChecker _licenseChecker;
    private readonly SemaphoreSlim _semaphore = new(1, 1);
    private readonly object _sync = new();
    /// <summary>
    /// Incremented by InvalidateToken; compared with a snapshot taken before the request.
    /// </summary>
    private int _generation;
    private string? _token;
    private DateTimeOffset? _tokenExpiration;

    public UserTokenProvider(ILicenseChecker licenseChecker)
    {
        _licenseChecker = licenseChecker ?? throw new ArgumentNullException(nameof(licenseChecker));
        _licenseChecker.UserChanged += OnUserChanged;
    }

    public async Task<string?> GetTokenAsync()
    {
        await _semaphore.WaitAsync();

        try
        {
            if (string.IsNullOrEmpty(_token) || !IsTokenValid())
            {
                // Snapshot taken under _sync so an invalidation during the request is detected
                // afterwards.
                int generation;
                lock (_sync)
                {
                    generation = _generation;
                }

                var token = await RequestNewTokenAsync();

                lock (_sync)
                {
                    if (generation == _generation)
                    {
                        _token = token;
                    }
                }
            }
        }
        finally
        {
            _semaphore.Release();
        }

        return _token;
    }

    public void InvalidateToken()
    {
        lock (_sync)
        {
            _generation++;
            _token = null;
            _tokenExpiration = null;
        }
    }

    private bool IsTokenValid()
    {
        // A null expiration counts as invalid, so a token without an exp claim is requested again
        // on the next call.
        return _tokenExpiration.HasValue && _tokenExpiration > DateTimeOffset.UtcNow.AddMinutes(1);
    }

    private async Task<string?> RequestNewTokenAsync()
    {
        var result = await _licenseChecker.GetUserApiTokenAsync();
        var token = result?.Token;

        if (!string.IsNullOrEmpty(token))
        {
            var handler = new JwtSecurityTokenHandler();
            var jwt = handler.ReadJwtToken(token);

            if (jwt.Payload.Expiration is { } exp)
            {
                // The exp claim is Unix seconds, so 1700000000 becomes that instant in UTC.
                _tokenExpiration = DateTimeOffset.FromUnixTimeSeconds(exp);
                Log.Info($"New token created. Token expiration time (UTC): {_tokenExpiration:O}");
            }
            else
            {
                Log.Error("Failed to parse token expiration time.");
                _tokenExpiration = null;
            }
        }

        return token;
    }

    private void OnUserChanged(string? userName)
    {
        InvalidateToken();
    }
}
