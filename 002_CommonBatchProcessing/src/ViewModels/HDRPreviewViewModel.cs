/*
 * Extends a preview with EXIF data read through the base model, the file's FileInfo and one
 * resolved timestamp.
 */
using System;
using System.IO;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.BatchProcessing.ViewModels
{
    public class HDRPreviewViewModel : PreviewViewModel
    {
        public BatchExifData ExifData { get; private set; }

        public FileInfo FileInfo { get; private set; }

        public DateTime Timestamp { get; private set; }

        public HDRPreviewViewModel(IPreviewLoader previewLoader, IExifLoader exifLoader, string fullPath, int previewWidth) : base(previewLoader, exifLoader, fullPath, previewWidth)
        {
            ExifData = _model.ReadExifData(fullPath);
            FileInfo = new FileInfo(fullPath);

            if (ExifData == null)
            {
                Timestamp = FileInfo.CreationTimeUtc;
            }
            else
            {
                // Falls back in order: original capture time, then the EXIF timestamp, then the
                // file creation time in UTC. For example, an image that has only an EXIF timestamp
                // uses that timestamp.
                Timestamp = ExifData.DateTimeOriginal ??
                            ExifData.Timestamp ??
                            FileInfo.CreationTimeUtc;
            }
        }
    }
}
