/*
 * Disposable manager of a layer's tiled image data, which is saved and loaded under a Guid state.
 * Clean, reset and load each return a bool result, loading takes a cancellation token, and the
 * TiledImageDataChanged event carries a Guid.
 */
namespace Common.Core.Interfaces
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Common.Core.DataModels.Layers;

    public interface ITiledImageDataManager : IDisposable
    {
        event Action<Guid> TiledImageDataChanged;

        bool CleanTiledImageData(IImageDocument document, ILayer tileImageDataDestination);

        bool ResetTiledImageData(IImageDocument document, ILayer tileImageDataDestination);

        bool LoadTiledImageData(IImageDocument document, Guid tileImageDataState, ILayer tileImageDataDestination, CancellationToken cancellationToken);

        Task SaveTiledImageDataAsync(IImageDocument document, ILayer layer, Guid tileImageDataState);

        void SetTiledImageDataToDocument(IImageDocument document, ILayer tiledImageDataDestination, Guid state);
    }
}
