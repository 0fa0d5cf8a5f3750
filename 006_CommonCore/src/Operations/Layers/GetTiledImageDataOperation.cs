using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using System;

namespace Common.Core.Operations.Layers
{
    /// <summary>
    /// Operation to get tiled imageData
    /// </summary>
    internal class GetTiledImageDataOperation : ProcessingOperationWaitable<byte[]>
    {
        /// <summary>
        /// Layer id
        /// </summary>
        uint _layerID;

        /// <summary>
        /// State of image data
        /// </summary>
        Guid _tiledImageDataState;

        /// <summary>
        /// Link to cacheManager
        /// </summary>
        ICacheManager _cacheManager;

        /// <summary>
        /// Initiate a getTiledImageDataOperation
        /// </summary>
        /// <param name="layerID">Layer id</param>
        /// <param name="tiledImageDataState">State of image data</param>
        /// <param name="cacheManager">Link to cacheManager</param>
        public GetTiledImageDataOperation(uint layerID, Guid tiledImageDataState, ICacheManager cacheManager)
        {
            _layerID = layerID;
            _tiledImageDataState = tiledImageDataState;
            _cacheManager = cacheManager;
        }

        /// <summary>
        /// Returns null when there is no processing manager; only non-empty data is cached, so
        /// empty results never reach the cache.
        /// </summary>
        protected override byte[] ExecuteOperation(IProcessingExtended processingManager)
        {
            var data = processingManager?.GetTiledImageData(_layerID);

            if (data.HasItems())
            {
                // Caching under the state Guid lets the same data be loaded again later by state.
                _cacheManager?.AddTiledImageDataToCache(_tiledImageDataState, data);
            }

            return data;
        }
    }
}
