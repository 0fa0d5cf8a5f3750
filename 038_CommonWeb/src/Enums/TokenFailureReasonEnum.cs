namespace Common.Web.Enums;

/// <summary>
/// The reason <see cref="Interfaces.IWebViewTokenProvider.GetTokenAsync"/> returned no usable web view token.
/// </summary>
public enum TokenFailureReasonEnum
{
    /// <summary>
    /// The default value: no failure recorded.
    /// </summary>
    None,

    /// <summary>No signed-in user — the web view token source is empty.</summary>
    NoSession,

    /// <summary>A signed-in session exists but carries no usable token.</summary>
    Empty,

    /// <summary>The token is already expired against the client clock.</summary>
    Expired,

    /// <summary>The served token is not a JWT — nothing to extract an exp from.</summary>
    NotJwt,

    /// <summary>A previous refresh already failed and its cooldown has not elapsed yet.</summary>
    Cooldown,

    /// <summary>A refresher was invoked and still returned no usable token.</summary>
    ServerRejected,

    /// <summary>The server asked to wait before the next fetch.</summary>
    RateLimited
}
