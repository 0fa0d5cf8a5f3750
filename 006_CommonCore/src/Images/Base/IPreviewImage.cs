/*
 * Disposable preview image that reports whether it is disposed and gives its raw bytes and a
 * histogram generator. It saves itself as JPEG or to a file, synchronously or asynchronously.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Core.Images.Base
{
    public interface IPreviewImage : IDisposable
    {
	    bool IsDisposed { get; }
		IImageControl Image { get; }
	    Task<bool> UpdateColorContextAsync();
        byte[] GetBytes();
		bool WriteToJpeg(string pathToFile, int quality);
	    Task<bool> SaveToFileAsync(string path);
	    Task<bool> SaveToFileAsync(string path, CancellationToken token);
	    IHistogramGenerator GetHistogramGenerator();
	}
}
