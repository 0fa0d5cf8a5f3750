namespace Common.Web.Helpers;

/// <summary>
/// Persistent store of a cached token.
/// </summary>
public interface ITokenStore
{
    /// <summary>
    /// Loads the cached token for the given user token; null when none is stored.
    /// </summary>
    CachedToken? Load(string userToken);

    void Save(CachedToken token);

    /// <summary>
    /// Takes no key, so it removes whatever token is stored.
    /// </summary>
    void Delete();
}
