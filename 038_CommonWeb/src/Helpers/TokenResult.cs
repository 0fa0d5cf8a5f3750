using System;
using Common.Web.Enums;

namespace Common.Web.Helpers;

/// <summary>
/// Outcome of a token fetch.
/// </summary>
public sealed class TokenResult
{
   /// <summary>
   /// The token on success, <c>null</c> on any failure.
   /// </summary>
   public string Token
   {
      get;
   }

   public TokenFailureReasonEnum FailureReason
   {
      get;
   }

   /// <summary>
   /// Expiry reported by the server; <see langword="null"/> when none was supplied or a failure occurred.
   /// </summary>
   public DateTime? ExpiresAtUtc
   {
      get;
   }

   /// <summary>
   /// How long to hold off the next fetch; set only for <see cref="TokenFailureReasonEnum.RateLimited"/>.
   /// </summary>
   public TimeSpan? RetryAfter
   {
      get;
   }

   /// <summary>
   /// Caller-supplied detail destined for a log record.
   /// </summary>
   public string Details
   {
      get;
   }

   /// <summary>
   /// Both are needed: Success already turns a blank token into an Empty failure, so only a token
   /// that passed that check counts.
   /// </summary>
   public bool IsValid => FailureReason == TokenFailureReasonEnum.None && !string.IsNullOrWhiteSpace(Token);

   private TokenResult(string token, TokenFailureReasonEnum failureReason, DateTime? expiresAtUtc = null,
      TimeSpan? retryAfter = null, string details = null)
   {
      Token = token;
      FailureReason = failureReason;
      ExpiresAtUtc = expiresAtUtc;
      RetryAfter = retryAfter;
      Details = details;
   }

   public static TokenResult Success(string token, DateTime? expiresAtUtc = null)
   {
      // A blank token from the server is turned into an Empty failure rather than a successful
      // result.
      return string.IsNullOrWhiteSpace(token)
         ? Failure(TokenFailureReasonEnum.Empty, "server reported success but returned no token")
         : new TokenResult(token, TokenFailureReasonEnum.None, expiresAtUtc);
   }

   public static TokenResult Failure(TokenFailureReasonEnum reason, string details = null)
   {
      return new TokenResult(null, reason, details: details);
   }

   public static TokenResult RateLimited(TimeSpan retryAfter)
   {
      return new TokenResult(null, TokenFailureReasonEnum.RateLimited, retryAfter: retryAfter,
         details: "rate limited by server");
   }
}
