namespace Common.Web.Cloud;

/// <summary>
/// Time limits and retries for one web API: the cap on a whole request with its retries, the
/// limit per attempt, and how many retries follow a failed attempt.
/// </summary>
public sealed record TimeoutProfile(int TotalRequestTimeoutSeconds, int AttemptTimeoutSeconds, int MaxRetryAttempts);
