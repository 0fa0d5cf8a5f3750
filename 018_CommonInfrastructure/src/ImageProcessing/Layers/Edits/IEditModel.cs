/*
 * Declares a read-only view of one edit: its id and filter type, and flags for whether it is
 * current, raw, locked, reset or masked, plus its display names.
 */
using Common.Infrastructure.Enums;
using Common.ImageProcessing.Base.Edits;
using System.Collections.Generic;

namespace Common.Infrastructure.ImageProcessing.Layers.Edits
{
    public interface IEditModel
    {
        string Id { get; }
        FilterType FilterType { get; }
        bool IsCurrent { get; }
        bool IsRaw { get; }

        bool IsLocked { get; }
        bool IsReseted { get; }

        IReadOnlyCollection<PrettyName> PrettyNames { get; }
        bool HasMask { get; }
    }
}
