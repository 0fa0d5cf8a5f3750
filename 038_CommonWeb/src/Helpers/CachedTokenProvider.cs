using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.Enums;
using Common.Web.Licensing;

namespace Common.Web.Helpers
{
	/// <summary>
	/// One cached token with its owning user and validity window. Immutable, so a reader holding a
	/// reference never sees a half-updated entry.
	/// </summary>
	public class CachedToken
	{
		public string Token { get; }
		public string UserToken { get; }
		public DateTime IssuedAtUtc { get; }
		public DateTime ExpiresAtUtc { get; }

		public CachedToken(string token, string userToken, DateTime issuedAtUtc, DateTime expiresAtUtc)
		{
			Token = token;
			UserToken = userToken;
			IssuedAtUtc = issuedAtUtc;
			ExpiresAtUtc = expiresAtUtc;
		}
	}

	/// <summary>
	/// Caches a token and refreshes it before expiration.
	/// Invalidates the cache when the server rejects the token.
	/// </summary>
	public class CachedTokenProvider
	{
		// Guards against a malformed "exp" claim pinning a token in cache for years
		private static readonly TimeSpan MaxPreExpirationBuffer = TimeSpan.FromMinutes(5);
		// Caps the delay the server may request with Retry-After; without it a junk
		// or hostile 429 value could pin the provider in cooldown for days
		private static readonly TimeSpan MaxRateLimitCooldown = TimeSpan.FromMinutes(5);
		// Any real token lives minutes to hours; a longer value is treated as invalid
		private static readonly TimeSpan MaxTokenLifetime = TimeSpan.FromDays(365);

		private readonly CachedTokenProviderOptions _options;
		private readonly ILicenseChecker _licenseChecker;
		private readonly Func<string, Task<TokenResult>> _fetchTokenAsync;
		private readonly ITokenStore _store;

		// Volatile: read lock-free by public callers while refreshes swap it under _sync
		private volatile CachedToken _cache;
		// Bumped on every invalidation. A refresh captures it before the request and
		// refuses to store its result when it has changed — otherwise a refresh still
		// in flight when the user logs out could install a fresh token after the logout.
		private int _generation;
		private bool _isStoreLoaded;
		private readonly object _sync = new object();
		private Task<TokenResult> _refreshTask;
		// The refresh task exists only for this user; another user must not inherit it
		private string _refreshUserToken;

		private DateTime _cooldownUntilUtc = DateTime.MinValue;
		// The cooldown gate exists only for this user; another user must not inherit it
		private string _cooldownUserToken;

		public CachedTokenProvider(
			CachedTokenProviderOptions options,
			ILicenseChecker licenseChecker,
			Func<string, Task<TokenResult>> fetchTokenAsync,
			ITokenStore store = null)
		{
			_options = options;
			_licenseChecker = licenseChecker;
			_fetchTokenAsync = fetchTokenAsync;
			_store = store;

			_licenseChecker.UserLogOut += OnUserLogOut;
		}

		/// <summary> Synchronous read of a currently valid cached token, no request. </summary>
		public CachedToken GetCachedToken()
		{
			if (!_licenseChecker.HasValidUserToken)
				return null;

			string userToken = _licenseChecker.GetUserToken();
			EnsureStoreLoaded(userToken);
			return GetValidCachedToken(userToken);
		}

		/// <summary>
		/// Returns a valid token, refreshing it if needed. Concurrent calls share one request.
		/// A request is made only when there is no token, or it is close to its expiration.
		/// forceRefresh ignores the expiration check. Rejection invalidation still applies,
		/// so a genuinely invalid token is refreshed only once.
		/// </summary>
		public Task<TokenResult> GetTokenAsync(bool forceRefresh = false)
		{
			if (!_licenseChecker.HasValidUserToken)
				return Task.FromResult(Reject(TokenFailureReasonEnum.NoSession, "no signed-in user token"));

			string userToken = _licenseChecker.GetUserToken();
			EnsureStoreLoaded(userToken);
			CachedToken cached = GetValidCachedToken(userToken);
			if (cached != null && !forceRefresh)
				return Task.FromResult(TokenResult.Success(cached.Token));

			lock (_sync)
			{
				// Join an in-flight refresh only when it belongs to this user
				if (_refreshTask is {IsCompleted: false} && string.Equals(_refreshUserToken, userToken, StringComparison.Ordinal))
					return _refreshTask;

				// No request while the provider is in cooldown: serve the cached token as a
				// fallback for a transient error, otherwise fail without touching the network.
				// The gate is per user — a previous user's cooldown must not block a new user's request.
				TimeSpan cooldown = _cooldownUntilUtc - DateTime.UtcNow;
				// Cooldown compares against DateTime.UtcNow. If the clock moves backward, the wait
				// grows by the same amount until the clock catches up.
				if (cooldown > TimeSpan.Zero && string.Equals(_cooldownUserToken, userToken, StringComparison.Ordinal))
				{
					return Task.FromResult(cached != null
						? TokenResult.Success(cached.Token)
						: Reject(TokenFailureReasonEnum.Cooldown, $"refresh postponed, retry in {cooldown.TotalSeconds:F0}s"));
				}

				// The generation is captured under the lock, together with the task it guards. An
				// invalidation after this point makes the refresh discard its result.
				int generation = Volatile.Read(ref _generation);
				_refreshUserToken = userToken;
				// Task.Run keeps the caller's context off the request and lets the task be stored
				// before any of its code runs.
				_refreshTask = Task.Run(() => RefreshAsync(userToken, generation));
				return _refreshTask;
			}
		}

		/// <summary>
		/// Drops the cache if it still holds the rejected token. No-op if another
		/// thread has already replaced it with a fresh one.
		/// </summary>
		public void InvalidateRejected(string rejectedToken)
		{
			CachedToken current = _cache;
			if (current == null || !string.Equals(current.Token, rejectedToken, StringComparison.Ordinal))
			{
				_options.Log($"[{_options.LogTag}] Rejected token is no longer cached, nothing to invalidate");
				return;
			}

			// Compare-and-swap clears only that exact entry. A newer token installed between the
			// read and the swap stays in place.
			if (Interlocked.CompareExchange(ref _cache, null, current) != current)
				return; // another thread has already replaced the token with a fresh one

			_store?.Delete();
			_options.Log($"[{_options.LogTag}] Token invalidated (rejected by server)");
		}

		/// <summary>
		/// Unlike InvalidateRejected, this bumps the generation. That cancels in-flight refreshes
		/// and pending store loads, and setting _isStoreLoaded stops the file from being read back
		/// for the logged-out user.
		/// </summary>
		private void Invalidate(string reason)
		{
			Interlocked.Increment(ref _generation);
			_cache = null;
			lock (_sync)
			{
				_cooldownUntilUtc = DateTime.MinValue;
				_isStoreLoaded = true;
			}
			_store?.Delete();
			_options.Log($"[{_options.LogTag}] Token invalidated ({reason})");
		}

		private async Task<TokenResult> RefreshAsync(string userToken, int generation)
		{
			// Rejected here rather than through Fail, so a superseded refresh sets no cooldown.
			if (Volatile.Read(ref _generation) != generation)
				return Reject(TokenFailureReasonEnum.NoSession, "token was invalidated before the request started");

			_options.Log($"[{_options.LogTag}] Requesting new token");

			TokenResult tokenResult;
			try
			{
				tokenResult = await _fetchTokenAsync(userToken).ConfigureAwait(false) ?? TokenResult.Failure(TokenFailureReasonEnum.ServerRejected, "no response");
			}
			catch (Exception ex)
			{
				Log.Warning($"[{_options.LogTag}] Token request failed", ex);
				tokenResult = TokenResult.Failure(TokenFailureReasonEnum.ServerRejected, $"exception: {ex.Message}");
			}

			// The server responded but is asking us to hold off — that is not a server failure,
			// so retry after the server's own delay instead of the default error cooldown
			if (tokenResult.RetryAfter.HasValue)
			{
				TimeSpan requestedCooldown = tokenResult.RetryAfter.Value;
				// A zero or negative Retry-After falls back to the normal error delay, and a
				// longer one is capped. For example, 3600 s becomes 300 s.
				TimeSpan cooldown = requestedCooldown <= TimeSpan.Zero
					? _options.ErrorRetryDelay
					: (requestedCooldown > MaxRateLimitCooldown ? MaxRateLimitCooldown : requestedCooldown);
				return Fail(userToken, generation, TokenFailureReasonEnum.Cooldown, tokenResult.Details, cooldown);
			}

			if (!tokenResult.IsValid)
				return Fail(userToken, generation, tokenResult.FailureReason, tokenResult.Details, _options.ErrorRetryDelay);

			// Derived off the lock below: base64 decoding and JSON parsing do not belong inside it
			if (!TryCreateCacheEntry(tokenResult.Token, tokenResult.ExpiresAtUtc, userToken, out CachedToken entry,
					out TokenFailureReasonEnum failureReason, out string details))
				return Fail(userToken, generation, failureReason, details, _options.ErrorRetryDelay);

			// A rejection, a logout or the user change may have happened while the request was in flight
			if (Volatile.Read(ref _generation) != generation)
				return Reject(TokenFailureReasonEnum.NoSession, "token was invalidated while the request was in flight");

			// The cache is set before Save so that readers get the token without waiting for disk.
			_cache = entry;
			lock (_sync)
			{
				_cooldownUntilUtc = DateTime.MinValue;
			}
			_store?.Save(entry);

			// Invalidation may have landed while Save was writing: discard whatever is on disk,
			// otherwise the next start would load this token back as if the user had signed in.
			if (Volatile.Read(ref _generation) != generation)
			{
				_cache = null;
				_store?.Delete();
				return Reject(TokenFailureReasonEnum.NoSession, "token was invalidated while it was being saved");
			}

			TimeSpan lifetime = entry.ExpiresAtUtc - DateTime.UtcNow;
			_options.Log($"[{_options.LogTag}] Token refreshed. Expires at {entry.ExpiresAtUtc:u} (in {lifetime.TotalMinutes:F1} min)");

			return TokenResult.Success(entry.Token);
		}

		private bool TryCreateCacheEntry(string token, DateTime? serverExpiresAtUtc, string userToken,
			out CachedToken entry, out TokenFailureReasonEnum reason, out string details)
		{
			entry = null;
			DateTime now = DateTime.UtcNow;
			if (!TryGetLifetime(token, out DateTime jwtIssuedAtUtc, out TimeSpan lifetime, out reason, out details))
				return false;

			// A missing iat, which is the non-JWT case, or times the local clock rejects, make the
			// lifetime count from the local now instead.
			bool timeValid = jwtIssuedAtUtc != DateTime.MinValue && JwtDateTimeHelper.IsTokenTimeValid(jwtIssuedAtUtc, jwtIssuedAtUtc + lifetime, now);
			if (!timeValid && jwtIssuedAtUtc != DateTime.MinValue)
			{
				Action<string> warn = _options.Log;
				warn($"[{_options.LogTag}] Local clock is {(jwtIssuedAtUtc - now).TotalMinutes:F0} min off the token issuer " +
					$"(iat {jwtIssuedAtUtc:u}, local clock {now:u}); token lifetime is counted from now, check the system clock");
			}

			DateTime issuedAtUtc = timeValid
				? jwtIssuedAtUtc
				: now;
			DateTime expiresAtUtc = timeValid
				? jwtIssuedAtUtc + lifetime
				: now + lifetime;

			// The server expiry can only shorten the token's life. It is ignored once it is
			// already past, so a skewed clock does not reject a fresh token.
			if (serverExpiresAtUtc.HasValue && serverExpiresAtUtc.Value < expiresAtUtc)
			{
				if (serverExpiresAtUtc.Value > now)
				{
					expiresAtUtc = serverExpiresAtUtc.Value;
				}
				else
				{
					_options.Log($"[{_options.LogTag}] Server expiry {serverExpiresAtUtc.Value:u} is already past by the local clock, ignored; check the system clock");
				}
			}

			return TryAccept(new CachedToken(token, userToken, issuedAtUtc, expiresAtUtc), now, out entry, out reason, out details);
		}

		// A token restored from disk keeps its stored expiry; its issue time is derived from
		// the token's own lifetime.
		private bool TryRestoreCacheEntry(CachedToken stored, string userToken, out CachedToken entry,
			out TokenFailureReasonEnum reason, out string details)
		{
			entry = null;
			DateTime now = DateTime.UtcNow;

			if (stored.ExpiresAtUtc <= now)
			{
				reason = TokenFailureReasonEnum.Expired;
				details = $"token expired at {stored.ExpiresAtUtc:u}";
				return false;
			}

			if (!TryGetLifetime(stored.Token, out _, out TimeSpan lifetime, out reason, out details))
				return false;

			// The issue time is rebuilt from the stored expiry. For example, a 60 min lifetime
			// stored to expire at 10:00 is treated as issued at 9:00.
			DateTime issuedAtUtc = stored.ExpiresAtUtc - lifetime;

			return TryAccept(new CachedToken(stored.Token, userToken, issuedAtUtc, stored.ExpiresAtUtc), now, out entry, out reason, out details);
		}

		// The token's own lifetime, which on a JWT is exp - iat. Clock-independent: issuer and API
		// server both place iat and exp near their own "now", so it stays correct even on a skewed clock.
		private bool TryGetLifetime(string token, out DateTime jwtIssuedAtUtc, out TimeSpan lifetime,
			out TokenFailureReasonEnum reason, out string details)
		{
			(DateTime issued, DateTime expires) = JwtDateTimeHelper.ParseTokenTimestamps(token);
			jwtIssuedAtUtc = issued;
			// With no usable claims, expires is MinValue and this difference is meaningless. The
			// check below replaces it or rejects the token.
			lifetime = expires - issued;
			reason = TokenFailureReasonEnum.None;
			details = null;

			if (expires == DateTime.MinValue)
			{
				if (_options.NonJwtTokenLifetime.HasValue)
				{
					jwtIssuedAtUtc = DateTime.MinValue;
					lifetime = _options.NonJwtTokenLifetime.Value;
					return true;
				}

				reason = TokenFailureReasonEnum.NotJwt;
				details = "token is not a JWT or has no iat/exp claims";
				return false;
			}

			// Non-positive means the claims do not form a usable lifetime; the cap keeps an implausibly
			// long lifetime from parking the token in the cache.
			if (lifetime <= TimeSpan.Zero || lifetime > MaxTokenLifetime)
			{
				reason = TokenFailureReasonEnum.NotJwt;
				details = $"token has an invalid lifetime (iat {issued:u}, exp {expires:u})";
				return false;
			}

			return true;
		}

		// The single usable-range test: both the fetch and the restore path end here.
		private static bool TryAccept(CachedToken candidate, DateTime nowUtc, out CachedToken entry,
			out TokenFailureReasonEnum reason, out string details)
		{
			TimeSpan buffer = GetPreExpirationBuffer(candidate);
			// A token inside its refresh margin is refused as already expired, so it is never
			// cached only to be refreshed at once.
			if (nowUtc >= candidate.ExpiresAtUtc - buffer)
			{
				entry = null;
				reason = TokenFailureReasonEnum.Expired;
				details = $"token expires too soon ({candidate.ExpiresAtUtc:u})";
				return false;
			}

			entry = candidate;
			reason = TokenFailureReasonEnum.None;
			details = null;
			return true;
		}

		private TokenResult Fail(string userToken, int generation, TokenFailureReasonEnum reason, string details, TimeSpan cooldown)
		{
			lock (_sync)
			{
				// A task from a superseded generation knows nothing about the current token —
				// its cooldown gate must not be applied to the next user
				if (Volatile.Read(ref _generation) != generation)
				{
					_options.Log($"[{_options.LogTag}] Token refresh failed ({reason}): {details}. Token was invalidated while the request was in flight, no cooldown");
					return TokenResult.Failure(TokenFailureReasonEnum.NoSession);
				}

				// The cooldown is recorded under the same lock as the generation check, so a
				// concurrent Invalidate cannot slip between them.
				_cooldownUntilUtc = DateTime.UtcNow + cooldown;
				_cooldownUserToken = userToken;
			}

			_options.Log($"[{_options.LogTag}] Token refresh failed ({reason}): {details}. Next retry after {cooldown.TotalSeconds:F0}s");

			// Transient failure: keep serving the still valid cached token
			CachedToken cached = GetValidCachedToken(userToken);
			return cached != null ? TokenResult.Success(cached.Token) : TokenResult.Failure(reason);
		}

		private TokenResult Reject(TokenFailureReasonEnum reason, string details)
		{
			_options.Log($"[{_options.LogTag}] Token unavailable ({reason}): {details}");
			return TokenResult.Failure(reason);
		}

		private CachedToken GetValidCachedToken(string userToken)
		{
			CachedToken cache = _cache;
			if (cache == null || !string.Equals(cache.UserToken, userToken, StringComparison.Ordinal))
				return null;

			DateTime now = DateTime.UtcNow;
			TimeSpan buffer = GetPreExpirationBuffer(cache);
			// The same margin as TryAccept. A cached token stops being served when it enters the
			// window in which a refresh is due.
			if (now >= cache.ExpiresAtUtc - buffer)
				return null;

			// A clock moved back can leave the token past its expiry while the cache is still
			// within its refresh window; never reuse it
			if (!JwtDateTimeHelper.IsTokenTimeValid(cache.IssuedAtUtc, cache.ExpiresAtUtc, now))
				return null;

			return cache;
		}

		private static TimeSpan GetPreExpirationBuffer(CachedToken cache)
		{
			// Half the lifetime, at most 5 min. For example, a 4 min token refreshes 2 min before
			// expiry, and a 60 min token 5 min before.
			TimeSpan buffer = (cache.ExpiresAtUtc - cache.IssuedAtUtc) / 2;
			return buffer < MaxPreExpirationBuffer ? buffer : MaxPreExpirationBuffer;
		}

		private void EnsureStoreLoaded(string userToken)
		{
			if (_store == null) return;

			// The generation is captured before the load, so a logout during the file read
			// prevents the loaded token from being installed.
			int generation = Volatile.Read(ref _generation);
			lock (_sync)
			{
				if (_isStoreLoaded) return;
				// The flag is set before loading, so only one caller reads the store. Other
				// callers meanwhile see an empty cache and may start a request.
				_isStoreLoaded = true;
			}

			CachedToken stored = _store.Load(userToken);
			if (stored == null) return;

			// A stored record that is no longer usable is dropped, and a new token will be requested.
			if (!TryRestoreCacheEntry(stored, userToken, out CachedToken entry, out TokenFailureReasonEnum reason, out string details))
			{
				_options.Log($"[{_options.LogTag}] Persisted token discarded ({reason}), a new one will be requested");
				// An expired or malformed record is deleted so that later starts do not load it
				// again.
				_store.Delete();
				return;
			}

			// Install only if nothing changed since: a token fetched while the file was being
			// read is already there and is at least as fresh as anything on disk.
			if (Volatile.Read(ref _generation) == generation && _cache == null)
			{
				_cache = entry;
				_options.Log($"[{_options.LogTag}] Loaded persisted token, valid for {(entry.ExpiresAtUtc - DateTime.UtcNow).TotalMinutes:F1} more minutes");
			}
		}

		private void OnUserLogOut()
		{
			Invalidate("user logged out");
		}
	}
}
