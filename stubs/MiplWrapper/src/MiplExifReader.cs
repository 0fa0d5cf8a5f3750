// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: reads EXIF data.
// Reading a file's pixel size and EXIF is not rendering: the served MetadataExtractor package reads them. A file it
// cannot read (missing, no image) gives unknown values (0, empty size, unset fields); the colour depth stays unknown.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Bmp;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Gif;
using MetadataExtractor.Formats.Jpeg;
using MetadataExtractor.Formats.Png;
using MetadataExtractor.Formats.WebP;
using Directory = MetadataExtractor.Directory;

namespace MiplWrapper
{
    public class MiplExifReader : IMiplExifReader
    {
        public int GetColorDepth(string fileName) => 0;

        /// <summary>
        /// The size the file's own header gives (for TIFF-based files, the first image's).
        /// </summary>
        public Size GetImageSize(string fileName)
        {
            foreach (var directory in Read(fileName))
            {
                var tags = directory switch
                {
                    JpegDirectory => (JpegDirectory.TagImageWidth, JpegDirectory.TagImageHeight),
                    PngDirectory => (PngDirectory.TagImageWidth, PngDirectory.TagImageHeight),
                    BmpHeaderDirectory => (BmpHeaderDirectory.TagImageWidth, BmpHeaderDirectory.TagImageHeight),
                    GifHeaderDirectory => (GifHeaderDirectory.TagImageWidth, GifHeaderDirectory.TagImageHeight),
                    WebPDirectory => (WebPDirectory.TagImageWidth, WebPDirectory.TagImageHeight),
                    ExifIfd0Directory => (ExifDirectoryBase.TagImageWidth, ExifDirectoryBase.TagImageHeight),
                    _ => ((int, int)?)null
                };
                if (tags != null && directory.TryGetInt32(tags.Value.Item1, out var width) && directory.TryGetInt32(tags.Value.Item2, out var height))
                {
                    return new Size(width, height);
                }
            }

            return Size.Empty;
        }

        public BatchExifData ReadBatchExif(string fileName)
        {
            var directories = Read(fileName);
            var ifd0 = directories.OfType<ExifIfd0Directory>().FirstOrDefault();
            var exif = directories.OfType<ExifSubIfdDirectory>().FirstOrDefault();
            return new BatchExifData
            {
                FNumber = GetDouble(exif, ExifDirectoryBase.TagFNumber),
                ExposureTime = GetDouble(exif, ExifDirectoryBase.TagExposureTime),
                ExposureBiasValue = GetDouble(exif, ExifDirectoryBase.TagExposureBias),
                ISOSpeedRatings = GetDouble(exif, ExifDirectoryBase.TagIsoEquivalent),
                ShutterSpeedValue = GetDouble(exif, ExifDirectoryBase.TagShutterSpeed),
                FocalLength = GetDouble(exif, ExifDirectoryBase.TagFocalLength),
                ExposureProgram = (int?)GetDouble(exif, ExifDirectoryBase.TagExposureProgram),
                Orientation = (int?)GetDouble(ifd0, ExifDirectoryBase.TagOrientation),
                DateTimeOriginal = exif != null && exif.TryGetDateTime(ExifDirectoryBase.TagDateTimeOriginal, out var taken) ? taken : null
            };
        }

        public ExifDataWrapper ReadMetadata(string path)
        {
            var directories = Read(path);
            var ifd0 = directories.OfType<ExifIfd0Directory>().FirstOrDefault();
            var exif = directories.OfType<ExifSubIfdDirectory>().FirstOrDefault();
            return new ExifDataWrapper
            {
                IsoSpeed = (float)(GetDouble(exif, ExifDirectoryBase.TagIsoEquivalent) ?? 0),
                ShutterSpeed = (float)(GetDouble(exif, ExifDirectoryBase.TagExposureTime) ?? 0),
                FNumber = (float)(GetDouble(exif, ExifDirectoryBase.TagFNumber) ?? 0),
                FocalLength = (float)(GetDouble(exif, ExifDirectoryBase.TagFocalLength) ?? 0),
                FocalLength35mm = (float)(GetDouble(exif, ExifDirectoryBase.Tag35MMFilmEquivFocalLength) ?? 0),
                CameraName = ifd0?.GetString(ExifDirectoryBase.TagMake)?.Trim(),
                CameraModel = ifd0?.GetString(ExifDirectoryBase.TagModel)?.Trim()
            };
        }

        private static IReadOnlyList<Directory> Read(string fileName)
        {
            try
            {
                return ImageMetadataReader.ReadMetadata(fileName);
            }
            catch (Exception)
            {
                return Array.Empty<Directory>();
            }
        }

        private static double? GetDouble(Directory directory, int tag) =>
            directory != null && directory.TryGetDouble(tag, out var value) ? value : null;
    }
}
