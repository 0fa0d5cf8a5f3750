namespace Common.Web.Helpers;

using System;
using System.Text;
using System.Text.Json;

/// <summary>
/// Shared helper for parsing and validating JWT token timestamps without external dependencies.
/// Uses manual JWT payload decoding to extract iat (issued at) and exp (expiration) claims.
/// </summary>
public static class JwtDateTimeHelper
{
    private static readonly TimeSpan _clockSkew = TimeSpan.FromMinutes(1);

    /// <summary>
    /// Parses JWT token payload and extracts timestamps from iat and exp claims.
    /// Uses proper Base64URL + JSON decoding with claim validation.
    /// </summary>
    /// <param name="token">The JWT token to parse.</param>
    /// <returns>A tuple containing the issued at (UTC) and expiration (UTC) timestamps.</returns>
    public static (DateTime IssuedAtUtc, DateTime ExpiresAtUtc) ParseTokenTimestamps(string token)
    {
        if (string.IsNullOrWhiteSpace(token))
        {
            // DateTime.MinValue in both slots is the single failure signal; IsTokenTimeValid
            // treats it as invalid.
            return (DateTime.MinValue, DateTime.MinValue);
        }

        try
        {
            var segments = token.Split('.');
            // A token must have exactly header, payload and signature; the signature is never
            // checked here.
            if (segments.Length != 3)
            {
                return (DateTime.MinValue, DateTime.MinValue);
            }

            var payload = segments[1];

            // Convert Base64URL to Base64
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            // Example: a 22-character payload has 22 % 4 = 2, so two '=' are appended to reach 24;
            // a length already divisible by 4 gets none.
            payload = payload.Replace('-', '+').Replace('_', '/');

            var jsonBytes = Convert.FromBase64String(payload);
            using var document = JsonDocument.Parse(Encoding.UTF8.GetString(jsonBytes));
            var root = document.RootElement;

            if (!root.TryGetProperty("iat", out var iatElement) || !root.TryGetProperty("exp", out var expElement))
            {
                return (DateTime.MinValue, DateTime.MinValue);
            }

            // GetDouble accepts fractional claims such as 1700000000.5, which are floored to whole
            // seconds before conversion.
            var iatValue = iatElement.GetDouble();
            var expValue = expElement.GetDouble();

            var iatLong = (long)Math.Floor(iatValue);
            var expLong = (long)Math.Floor(expValue);

            var issuedAt = DateTimeOffset
                .FromUnixTimeSeconds(iatLong)
                .UtcDateTime;

            var expiresAt = DateTimeOffset
                .FromUnixTimeSeconds(expLong)
                .UtcDateTime;

            return (issuedAt, expiresAt);
        }
        catch
        {
            // Bad Base64, invalid JSON, non-numeric claims or seconds outside the DateTimeOffset
            // range all end here as the failure pair.
            return (DateTime.MinValue, DateTime.MinValue);
        }
    }

    /// <summary>
    /// Determines whether the JWT token is currently valid based on issued-at and expires-at timestamps.
    /// Includes clock drift tolerance for time variations between client and server.
    /// </summary>
    /// <param name="issuedAtUtc">The issued at (UTC) timestamp.</param>
    /// <param name="expiresAtUtc">The expiration (UTC) timestamp.</param>
    /// <param name="nowUtc">The current (UTC) timestamp.</param>
    /// <returns>True if the token is currently valid; otherwise, false.</returns>
    public static bool IsTokenTimeValid(
        DateTime issuedAtUtc,
        DateTime expiresAtUtc,
        DateTime nowUtc)
    {
        if (issuedAtUtc == DateTime.MinValue || expiresAtUtc == DateTime.MinValue)
        {
            return false;
        }

        // Allow some clock drift
        if (nowUtc < issuedAtUtc.Subtract(_clockSkew))
        {
            return false;
        }

        // Expiry gets no tolerance; at exactly expiresAtUtc the token is already invalid.
        return nowUtc < expiresAtUtc;
    }
}
