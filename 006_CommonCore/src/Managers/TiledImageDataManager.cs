/*
 * Manages a layer's tiled image data, which is identified by a state Guid. A load or reset queues
 * a SetTiledImageDataOperation on the zoom queue and a ClearCacheOperation on every main queue. It
 * then records the state with the layers manager and raises TiledImageDataChanged. Each change
 * first passes CanChangeTiledImageData, so a null layer, or a layer that already has the requested
 * state, is left alone. Saving reads the data back through a GetTiledImageDataOperation, which
 * adds non-empty data to the cache under the state.
 */
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Operations.Layers;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Core.Managers
{
    /// <summary>
    /// Class for tiledImage data manipulation
    /// </summary>
    public class TiledImageDataManager : ITiledImageDataManager, IDisposable
    {
        /// <summary>
        /// Raised with the new state after each load, clean or reset that passes the state check.
        /// Dispose clears it.
        /// </summary>
        public event Action<Guid> TiledImageDataChanged;

        /// <summary>
        /// A null document or layer returns at once. The bool from SaveAsync is not passed on.
        /// </summary>
        public async Task SaveTiledImageDataAsync(IImageDocument document, ILayer layer, Guid state)
        {
            if (document == null || layer == null)
            {
                return;
            }

            await SaveAsync(document, layer, state).FreeContext();
        }

        /// <summary>
        /// Returns true only when the change was queued. Data missing from resources arrives as
        /// null and is still queued.
        /// </summary>
        public virtual bool LoadTiledImageData(IImageDocument document, Guid state, ILayer tiledDataDestination, CancellationToken cancellationToken)
        {
            var result = false;
            if (CanChangeTiledImageData(state, tiledDataDestination))
            {
                var tiledImageData = document?.CacheManager?.GetTiledImageDataFromResources(state, cancellationToken);
                SetTiledDataToDocumentAndRender(document, tiledDataDestination, tiledImageData, state);
                // The state is recorded after the operations are queued. They may not have run yet
                // when subscribers hear of the change.
                SetTiledImageDataToDocument(document, tiledDataDestination, state);
                result = true;
            }

            return result;
        }

        public bool CleanTiledImageData(IImageDocument document, ILayer tiledDataDestination)
        {
            var result = false;
            var state = Guid.Empty;
            // The target state is the empty Guid, so a layer already in that state is skipped and
            // false is returned.
            if (CanChangeTiledImageData(state, tiledDataDestination))
            {
                // As in reset, the data is set on the zoom queue and cached output is cleared on
                // all main queues.
                document.ProcessingManager.EnqueueOperationZoomAsync(new SetTiledImageDataOperation(tiledDataDestination.ID, null, state));
                document.ProcessingManager.EnqueueOperationAllMain(new ClearCacheOperation(true));
                result = true;
                SetTiledImageDataToDocument(document, tiledDataDestination, state);
            }

            return result;
        }

        public bool ResetTiledImageData(IImageDocument document, ILayer tiledDataDestination)
        {
            var result = false;
            var state = Guid.Empty;
            // Like clean, this targets the empty state and queues null data, which removes the
            // layer's tiled data.
            if (CanChangeTiledImageData(state, tiledDataDestination))
            {
                SetTiledDataToDocumentAndRender(document, tiledDataDestination, null, state);
                SetTiledImageDataToDocument(document, tiledDataDestination, state);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The layers manager update is skipped if the document or its LayersManager is null, but
        /// the event is raised either way.
        /// </summary>
        public void SetTiledImageDataToDocument(IImageDocument document, ILayer tiledImageDataDestination, Guid state)
        {
            document?.LayersManager?.SetTiledImageDataState(tiledImageDataDestination, state);
            RaiseTiledImageDataChanged(state);
        }

        /// <summary>
        /// Both operations are queued without waiting. Clearing the cached output makes the next
        /// render use the new data.
        /// </summary>
        static void SetTiledDataToDocumentAndRender(IImageDocument document, ILayer tiledDataDestination, byte[] tiledImageData, Guid state)
        {
            var operation = new SetTiledImageDataOperation(tiledDataDestination.ID, tiledImageData, state);
            document.ProcessingManager.EnqueueOperationZoomAsync(operation);
            document.ProcessingManager.EnqueueOperationAllMain(new ClearCacheOperation(true));
        }

        /// <summary>
        /// The Guid parameter is the cache key for the read-back data. The result is true only when
        /// the processing returned at least one byte.
        /// </summary>
        static async Task<bool> SaveAsync(IImageDocument document, ILayer layer, Guid tiledImageData)
        {
            var operation = new GetTiledImageDataOperation(layer.ID, tiledImageData, document.CacheManager);
            return (await document.ProcessingManager.EnqueueOperationMainAsync<byte[]>(operation).FreeContext()).HasItems();
        }

        /// <summary>
        /// Example: a layer in state A asked for A gives false, and asked for B gives true.
        /// </summary>
        protected static bool CanChangeTiledImageData(Guid tiledDataState, ILayer tiledDataDestination)
        {
            return tiledDataDestination != null && !Equals(tiledDataState, tiledDataDestination.TiledImageDataState);
        }

        private void RaiseTiledImageDataChanged(Guid state)
        {
            TiledImageDataChanged?.Invoke(state);
        }

        public void Dispose()
        {
            // Removing all subscribers keeps handlers from being called, or kept alive, after
            // disposal.
            TiledImageDataChanged = null;
            GC.SuppressFinalize(this);
        }
    }
}
