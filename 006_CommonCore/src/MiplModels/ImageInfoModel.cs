/*
 * Builds an ImageInfo summary of an opened native image: its size, its EXIF camera fields and the
 * file's FileInfo. For a bracket set it also fills the image count and the minimum, maximum and
 * average of the float values paired with each path. The multi-path overload reuses the
 * single-image overload, using the path at the middle index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common.Core.DataModels;
using Common.Files.Helpers;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;

namespace Common.Core.MiplModels
{
    public class ImageInfoModel
    {
        public ImageInfo GetImageInfo(IMiplImage miplImage, string path, CancellationToken token)
        {
            var info = new ImageInfo();

            // Cancellation is checked before each native read. A cancelled token throws
            // OperationCanceledException to the caller.
            token.ThrowIfCancellationRequested();
            // A null image yields an empty Size and skips the EXIF block.
            info.ImageSize = miplImage?.GetSize() ?? System.Drawing.Size.Empty;
            info.CurrentImageSize = info.ImageSize;
            info.OriginalImagesCount = 1;
            
            token.ThrowIfCancellationRequested();
            var exif = miplImage?.GetExifData();
            if (exif != null)
            {
                info.IsoSpeed = exif.IsoSpeed;
                info.ShutterSpeed = exif.ShutterSpeed;
                info.FNumber = exif.FNumber;
                info.FocalLength = exif.FocalLength;
                info.FocalLength35mm = exif.FocalLength35mm;
                // The EV fields are zeroed here; only the multi-path overload fills them.
                info.AvgEV = 0;
                info.MinEV = 0;
                info.MaxEV = 0;
                info.MinFocalLength = exif.MinFocalLength;
                info.MaxFocalLength = exif.MaxFocalLength;
                info.MinShutter = exif.MinShutter;
                info.MaxShutter = exif.MaxShutter;
                info.CameraName = exif.CameraName;
                info.CameraModel = exif.CameraModel;
            }

            if (!string.IsNullOrEmpty(path))
            {
                try
                {
                    // The FileInfo constructor does not need the file to exist. Failures such as
                    // an invalid path are logged, and FileInfo is left unset.
                    info.FileInfo = new FileInfo(path);
                }
                catch (Exception e)
                {
                    Log.Warning(e);
                }
            }

            return info;
        }

        public ImageInfo GetImageInfo(List<KeyValuePair<string, float>> paths, IMiplImage miplImage, CancellationToken token)
        {
            // Expects at least one entry. The index (Count - 1) / 2 is 1 for both 3 and 4 paths,
            // so for an even count it picks the lower of the two middle entries; that path
            // supplies the file info.
            var middleImageIdx = (paths.Count - 1) / 2;
            var info = GetImageInfo(miplImage, paths[middleImageIdx].Key, token);
            info.OriginalImagesCount = paths.Count;

            //analize ev's
            var values = paths.Select(item => item.Value).ToList();
            values.Sort();

            info.MinEV = values.First();
            info.MaxEV = values.Last();

            // For an even count this is the mean: -2, -1, 1, 2 gives 0. For an odd count it takes
            // the value at the middle index of paths in its given order, not of the sorted list,
            // so it is the median only when paths is already ordered by value.
            if (values.Count % 2 == 0)
            {
                info.AvgEV = values.Sum() / values.Count;
            }
            else
            {
                info.AvgEV = paths[middleImageIdx].Value;
            }
            return info;
        }
    }
}
