using System.Collections.Generic;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Events;

// Payload describing the tools added to and removed from the favorites.
public class FavoriteToolsChangedArgs
{
    /// <summary>
    /// Null lists become empty ones, so handlers can iterate Added and Removed without null checks.
    /// </summary>
    public FavoriteToolsChangedArgs(IReadOnlyList<FilterType> added, IReadOnlyList<FilterType> removed)
    {
        Added = added ?? new List<FilterType>();
        Removed = removed ?? new List<FilterType>();
    }

    public IReadOnlyList<FilterType> Added { get; }

    public IReadOnlyList<FilterType> Removed { get; }
}
