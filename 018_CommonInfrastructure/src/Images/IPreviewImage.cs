using System;
using System.Windows.Media.Imaging;
using Common.ImageProcessing.Primitives;
using MiplWrapper;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Infrastructure.Images
{
    /// <summary>
    /// Preview image that owns disposable pixel data.
    /// </summary>
    public interface IPreviewImage : IImage, IDisposable
    {
        /// <summary>
        /// Is pixels data disposed. If yes, we can't work with this object.
        /// </summary>
        bool IsDisposed { get; }

        Task<bool> UpdateColorContextAsync();

        /// <summary>
        /// Returns the encoded bytes. Passing true selects the PNG encoder.
        /// </summary>
        byte[] GetBytes(bool usePngEncoder = false);

        /// <summary>
        /// Call to MIPL
        /// </summary>
        bool WriteToJpeg(string pathToFile, int quality);

        /// <summary>
        /// Call to MIPL
        /// </summary>
        Task<bool> SaveToFileAsync(string path);
        
        /// <summary>
        /// Same as the overload above but can be cancelled through the token.
        /// </summary>
        Task<bool> SaveToFileAsync(string path, CancellationToken token);

        /// <summary>
        /// Get a copy of image with a specific size.
        /// </summary>
        BitmapFrame ResizeTo(IntSize size);

        /// <summary>
        /// Takes a single size and keeps the aspect ratio. ResizeTo takes a full IntSize.
        /// </summary>
        BitmapFrame ResizePreservingAspectToFit(int size);
    }
}
