/*
 * Event data for a masking history step: the masking type, an untyped payload, and masking objects
 * grouped by type, all settable after construction.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Infrastructure.Enums;
using Common.ImageProcessing.Primitives;
using System.Collections.Generic;

namespace Common.Core
{
    public class MaskingLocalHistoryStepEventArgs : LocalHistoryStepEventArgs
    {
        public MaskingType MaskingType { get; set; }

        public object Data { get; set; }

        public IReadOnlyDictionary<MaskingType, IReadOnlyList<AIMaskingObject>> MaskingObjects { get; set; }

        public MaskingLocalHistoryStepEventArgs() { }
    }
}
