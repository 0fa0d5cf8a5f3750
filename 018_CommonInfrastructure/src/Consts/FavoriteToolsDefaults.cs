/*
 * Default favorite tools: two filter adjustment layers, exposed read-only and built once when the
 * class initializes.
 */
using System.Collections.Generic;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Consts;

public static class FavoriteToolsDefaults
{
    public static readonly IReadOnlyList<FilterType> Default =
        [
            FilterType.AIEnhanceAdjustmentLayer,
            FilterType.SkyReplacementAdjustmentLayer,
        ];
}
