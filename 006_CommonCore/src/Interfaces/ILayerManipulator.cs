using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Interfaces.Managers;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Interface for creating layers on core side.
    /// </summary>
    public interface ILayerManipulator
    {
        /// <summary>
        /// Creates layer.
        /// </summary>
        /// <param name="filePath">Selected file path.</param>
        /// <param name="opacity">Layer opacity.</param>
        /// <param name="blendMode">Layer blend mode.</param>
        /// <param name="scaleMode">Layer scale mode.</param>
        /// <param name="cacheManager">Cache manager.</param>
        /// <param name="isForce">Create layer forcely.</param>
        void CreateLayer(string filePath, float opacity, IMiplBlendMode blendMode, ScaleMode scaleMode, ICacheManager cacheManager, bool isForce = false);

        /// <summary>
        /// Remove layer.
        /// </summary>
        /// <param name="layerId">Layer uid.</param>
        /// <param name="name">Layer's name.</param>
        void RemoveLayer(string layerId, string name);

        /// <summary>
        /// Dublicate layer.
        /// </summary>
        /// <param name="layerId">Layer uid.</param>
        /// <param name="name">Layer's name.</param>
        void DublicateLayer(string layerId, string name);
    }
}
