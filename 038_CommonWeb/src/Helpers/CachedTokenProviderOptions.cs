using System;

namespace Common.Web.Helpers;

/// <summary>
/// Parameters of <see cref="CachedTokenProvider" />.
/// </summary>
/// <param name="LogTag">A prefix attached to all messages written to <see cref="Log" />.</param>
/// <param name="Log">The log sink.</param>
/// <param name="ErrorRetryDelay">
/// How long to wait before another refresh is attempted after a failed one.
/// </param>
/// <param name="NonJwtTokenLifetime">
/// Assumed lifetime of an opaque, non-JWT token.
/// </param>
public sealed record CachedTokenProviderOptions(
   string LogTag,
   Action<string> Log,
   TimeSpan ErrorRetryDelay,
   TimeSpan? NonJwtTokenLifetime = null);
