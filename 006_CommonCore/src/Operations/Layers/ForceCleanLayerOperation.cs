/*
 * An operation that force-cleans one layer, passing along a set of filter ids the processing
 * should treat as exceptions.
 */
using Common.Core.Interfaces;
using System.Collections.Generic;

namespace Common.Core.Operations.Layers
{
    internal class ForceCleanLayerOperation : ProcessingOperation
    {
        public uint LayerID { get; }

        /// <summary>
        /// The set is held by reference and handed to ForceCleanLayer unchanged. It may be null.
        /// </summary>
        public HashSet<uint> ExceptionFilters { get; }

        public ForceCleanLayerOperation(uint id, HashSet<uint> exceptionFilters)
        {
            LayerID = id;
            ExceptionFilters = exceptionFilters;
        }
        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.ForceCleanLayer(LayerID, ExceptionFilters);
        }
    }
}
