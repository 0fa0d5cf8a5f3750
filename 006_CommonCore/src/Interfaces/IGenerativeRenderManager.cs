using System;
using Common.Core.Models.Image;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Events.EventArgs;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Manager for render image.
    /// </summary>
    public interface IGenerativeRenderManager : ICommonRenderManager, IDisposable
    {
        /// <summary>
        /// Event occurs when image needs to be started loading.
        /// </summary>
        event Action<string, string> StartLoadingImage;
        
        /// <summary>
        /// Event occures when rendering is ready to accept the preview.
        /// </summary>
        event Action<RenderImageArgs> PreviewChanged;

        /// <summary>
        /// Rendering has completed all operations needed for the preview to display correctly , such as scale and position.
        /// </summary>
        event Action RenderInitialized;

        /// <summary>
        /// Scale for FitToScreen mode.
        /// </summary>
        double FitToScreenScaleCoefficient
        { get; set; }

        /// <summary>
        /// Sets the state of the manager.
        /// </summary>
        bool IsBusy
        { get; set; }

        /// <summary>
        /// Sets the list of image identifiers
        /// to be open in secondary identifier.
        /// </summary>
        /// <param name="guid">Identifier of the guid.</param>
        /// <param name="filePath">File path.</param>
        void SetStartLoadingImage(string guid, string filePath);

        /// <summary>
        /// Send image preview to rendering manager.
        /// </summary>
        /// <param name="preview">Preview</param>
        void SetPreview(RenderImageArgs preview);

        /// <summary>
        /// Sets the storage of the image that contains all the information about the image.
        /// </summary>
        /// <param name="imageStorage">Image storage.</param>
        void SetupRender(IImageStorage imageStorage);
        
        /// <summary>
        /// Event occures when image view starts navigation from gallery view.
        /// </summary>
        event Action StartNavigateFromGallery;
        
        /// <summary>
        /// Event occures when image view navigated from gallery view.
        /// </summary>
        event Action NavigatedFromGallery;

        /// <summary>
        /// Event occures when image view navigated to gallery view.
        /// </summary>
        event Action NavigatedToGallery;

        /// <summary>
        /// Event occures when image view is navigated from gallery view.
        /// </summary>
        void OnNavigatedFromGallery();
        
        /// <summary>
        /// Event occures when image view starts navigation from gallery view.
        /// </summary>
        void OnStartNavigateFromGallery();

        /// <summary>
        /// Event occures when image view is navigated to gallery view.
        /// </summary>
        void RaiseNavigatedToGallery();
    }
}
