using System;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Manager for render panorama.
    /// </summary>
    public interface IPanoramaRenderManager : ICommonRenderManager, IDisposable
    {
        /// <summary>
        /// Sets the panorama storage.
        /// </summary>
        /// <param name="imageStorage">Images storage.</param>
        void SetupRender(IImageStorage imageStorage);
    }
}
