/*
 * Loads tiled image data onto a layer by queuing operations on the main processing queue instead
 * of the zoom queue. Unlike the base class, it does not record the new state with the layers
 * manager and does not raise TiledImageDataChanged.
 */
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Operations.Layers;
using System;
using System.Threading;

namespace Common.Core.Managers.Special
{
    /// <summary>
    /// Class for tiledImage data manipulation of special case
    /// </summary>
    public class SimpleTiledImageDataManager : TiledImageDataManager
    {
        public override bool LoadTiledImageData(IImageDocument document, Guid tiledDataState, ILayer tiledDataDestination, CancellationToken cancellationToken)
        {
            var result = false;
            // Nothing is queued when the destination layer is null or already holds this state.
            if (CanChangeTiledImageData(tiledDataState, tiledDataDestination))
            {
                result = true;
                var tiledImageData = document.CacheManager.GetTiledImageDataFromResources(tiledDataState, cancellationToken);
                // The fetched bytes are passed on unchecked, so null data is queued as is.
                document.ProcessingManager.EnqueueOperationMain(new SetTiledImageDataOperation(tiledDataDestination.ID, tiledImageData, tiledDataState));
                document.ProcessingManager.EnqueueOperationAllMain(new ClearCacheOperation(true));
            }
            return result;
        }
    }
}
