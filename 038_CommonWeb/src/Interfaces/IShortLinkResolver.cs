namespace Common.Web.Interfaces;

/// <summary>
/// Expands short links to their final destination URL.
/// </summary>
public interface IShortLinkResolver
{
    /// <summary>
    /// Returns the final destination URL of the given short link or <c>null</c> when the
    /// expansion could not be obtained.
    /// </summary>
    Task<string?> ResolveAsync(string url, CancellationToken cancellationToken = default);
}
