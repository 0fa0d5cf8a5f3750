/*
 * An operation that applies tiled image bytes and their state Guid to a layer when it executes.
 */
using Common.Core.Interfaces;
using System;

namespace Common.Core.Operations.Layers
{
    /// <summary>
    /// Operation to set tiled image data
    /// </summary>
    public class SetTiledImageDataOperation : ProcessingOperation
    {
        readonly uint _layerID;
        readonly byte[] _tiledImageData;
        readonly Guid _tileImageDataState;

        public SetTiledImageDataOperation(uint layerID, byte[] tiledImageData, Guid tileImageDataState)
        {
            _layerID = layerID;
            _tiledImageData = tiledImageData;
            _tileImageDataState = tileImageDataState;
        }

        /// <summary>
        /// Null data is forwarded unchanged. The reset and clean paths rely on this to remove a
        /// layer's data. A null processing manager makes this a no-op.
        /// </summary>
        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetTiledImageData(_layerID, _tiledImageData, _tileImageDataState);
        }
    }
}
