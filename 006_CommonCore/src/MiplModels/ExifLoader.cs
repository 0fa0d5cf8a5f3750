/*
 * Each read is passed straight on to the engine exif reader given at construction, with the file
 * name or path unchanged; no result is cached or altered. The reader is checked with
 * OrThrowIfNull, and the InjectionConstructor attribute marks this constructor for Unity.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using MiplWrapper;
using Unity;

namespace Common.Core.MiplModels
{
    /// <summary>
    /// Passes metadata reads on to the injected engine exif reader.
    /// </summary>
    public class ExifLoader : IExifLoader
    {
        private readonly IMiplExifReader _exifReader;

        [InjectionConstructor]
        public ExifLoader(IMiplExifReader exifReader)
        {
            _exifReader = exifReader.OrThrowIfNull(nameof(exifReader));
        }

        public int GetColorDepth(string fileName)
        {
            return _exifReader.GetColorDepth(fileName);
        }

        public Size GetImageSize(string fileName)
        {
            return _exifReader.GetImageSize(fileName);
        }

        public BatchExifData ReadBatchExif(string fileName)
        {
            return _exifReader.ReadBatchExif(fileName);
        }

        public ExifDataWrapper ReadMetadata(string path)
        {
            return _exifReader.ReadMetadata(path);
        }
    }
}
