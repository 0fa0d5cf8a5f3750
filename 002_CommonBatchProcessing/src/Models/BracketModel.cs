/*
 * Decides whether an HDR preview belongs to a bracket held as a time-ordered preview collection
 * and, if so, inserts it at its timestamp position. ManualAdd checks only that size and file
 * extension match the last item. Add also compares exposure data, camera settings and the time gap
 * to the nearest earlier shot. A rejected preview gets false and leaves the collection untouched.
 * Add inserts through AddPreview on the UI dispatcher, while ManualAdd inserts on the calling
 * thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Common.BatchProcessing.Helpers;
using Common.BatchProcessing.ViewModels;

namespace Common.BatchProcessing.Models
{
    /// <summary>
    /// Model for brackets
    /// </summary>
    public class BracketModel
    {
        /// <summary>
        /// Manual adding preview to common collection
        /// </summary>
        /// <param name="collection">Preview collection</param>
        /// <param name="preview">Preview to add</param>
        /// <returns>true if have added; otherwise, false</returns>
        public bool ManualAdd(
            ObservableCollection<PreviewViewModel> collection,
            HDRPreviewViewModel preview)
        {
            if (preview == null)
            {
                return false;
            }

            // The result is null both for an empty collection and when the last item is not an
            // HDRPreviewViewModel; either way the preview is appended without checks.
            var last = collection.LastOrDefault() as HDRPreviewViewModel;
            if (last == null)
            {
                collection.Add(preview);
                return true;
            }

            // cannot mix vertical and horizontal images
            if (last.Size != preview.Size)
            {
                return false;
            }

            // cannot mix images with different file types
            if (last.FileInfo.Extension != preview.FileInfo.Extension)
            {
                return false;
            }
                
            // Inserting before the first strictly later item keeps timestamp order, and equal
            // timestamps go after existing ones; e.g. stamps 10, 20, 20, 30 and a new 20 land at
            // index 3.
            var item = collection.FirstOrDefault(i => ((HDRPreviewViewModel)i).Timestamp > preview.Timestamp);
            var index = item != null ? collection.IndexOf(item) : collection.Count;
            collection.Insert(index, preview);
            return true;
        }

        /// <summary>
        /// Adding preview to common collection
        /// </summary>
        /// <param name="collection">Preview collection</param>
        /// <param name="preview">Preview to add</param>
        /// <returns>true if have added; otherwise, false</returns>
        public bool Add(
            ObservableCollection<PreviewViewModel> collection,
            HDRPreviewViewModel preview)
        {
            if (preview == null)
            {
                return false;
            }

            // An empty collection takes any non-null preview without the checks below.
            if (!collection.Any())
            {
                AddPreview(collection, preview);
                return true;
            }

            // The reference shot is the latest item taken before the preview; when every item is
            // at or after it, the fallback picks the first item.
            var last = collection.LastOrDefault(i => ((HDRPreviewViewModel)i).Timestamp < preview.Timestamp) as HDRPreviewViewModel;
            if (last == null)
            {
                last = collection.FirstOrDefault(i => ((HDRPreviewViewModel)i).Timestamp >= preview.Timestamp) as HDRPreviewViewModel;
            }

            // Exposure data is required on both shots. The checks below compare only the items in
            // the collection that have exposure data.
            if (last.ExifData == null || preview.ExifData == null)
            {
                return false;
            }

            // When every exposure-bearing item shares the preview's bias and ISO, the bracket
            // varies by EV alone, so a repeated CalcEV is a duplicate; e.g. bias 0, ISO 100 with
            // EVs 10 and 12 rejects a new 12 and accepts 11.
            if (collection.Where(i => ((HDRPreviewViewModel)i).ExifData != null).All(i => ((HDRPreviewViewModel)i).ExifData.ExposureBiasValue == preview.ExifData.ExposureBiasValue &&
                ((HDRPreviewViewModel)i).ExifData.ISOSpeedRatings == preview.ExifData.ISOSpeedRatings))
            {
                if (collection.Where(i => ((HDRPreviewViewModel)i).ExifData != null).Any(i => ((HDRPreviewViewModel)i).ExifData.CalcEV() == preview.ExifData.CalcEV()))
                {
                    return false;
                }
            }
            else if (collection.Where(i => ((HDRPreviewViewModel)i).ExifData != null).Any(i => ((HDRPreviewViewModel)i).ExifData.ExposureBiasValue == preview.ExifData.ExposureBiasValue &&
                ((HDRPreviewViewModel)i).ExifData.ISOSpeedRatings == preview.ExifData.ISOSpeedRatings))
            {
                // Items differ in bias or ISO here, so one sharing both with the preview counts as
                // the same shot; e.g. items at bias -1 and 0 reject a new 0 but accept +1.
                return false;
            }

            // cannot mix vertical and horizontal images
            if (last.Size != preview.Size)
            {
                return false;
            }

            // cannot mix images with different file types
            if (last.FileInfo.Extension != preview.FileInfo.Extension)
            {
                return false;
            }

            if (last.ExifData.ExposureProgram != preview.ExifData.ExposureProgram ||
                last.ExifData.FocalLength != preview.ExifData.FocalLength ||
                last.ExifData.Orientation != preview.ExifData.Orientation)
            {
                return false;
            }
            
            // manual
            if (And(last.ExifData.ShutterSpeedValue, preview.ExifData.ShutterSpeedValue) && And(last.ExifData.ISOSpeedRatings, preview.ExifData.ISOSpeedRatings) && And(last.ExifData.ExposureBiasValue, preview.ExifData.ExposureBiasValue))
            {
                // Shutter, ISO and bias all present and equal to the reference means no exposure
                // change; a missing value on either side makes And false and lets this check pass.
                return false;
            }

            // The limit is 15 s plus the floored exposure time, plus the truncated exposure time
            // times 1000 as milliseconds; e.g. 2.5 s gives 17 s and 2000 ms, 19 s in all, and no
            // exposure time gives 15 s.
            var maxDelay = new TimeSpan(0, 0, 0, 15 + (int)Math.Floor(preview.ExifData.ExposureTime.GetValueOrDefault()), (int)(Math.Truncate(preview.ExifData.ExposureTime.GetValueOrDefault()) * 1000));
            // A reference taken after the preview gives a negative gap, which never exceeds the
            // limit.
            if (preview.Timestamp - last.Timestamp > maxDelay)
            {
                return false;
            }
            
            // Because the match is >=, a preview goes before existing items with an equal
            // timestamp.
            var item = collection.FirstOrDefault(i => ((HDRPreviewViewModel)i).Timestamp >= preview.Timestamp);
            var index = item != null ? collection.IndexOf(item) : collection.Count;
            AddPreview(collection, preview, index);
            return true;
        }

        /// <summary>
        /// Adding preview to common collection
        /// </summary>
        /// <param name="collection">Preview collection</param>
        /// <param name="preview">Preview to add</param>
        /// <param name="index">Index that need to place preview</param>
        private void AddPreview(
            ObservableCollection<PreviewViewModel> collection,
            HDRPreviewViewModel preview,
            int index = -1)
        {
            // Invoke runs the change synchronously on the dispatcher thread, so change
            // notifications are raised there and the caller continues only after the insert.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (index < 0)
                {
                    collection.Add(preview);
                    return;
                }

                collection.Insert(index, preview);
            });
        }

        /// <summary>
        /// A missing value on either side counts as not equal, so absent EXIF fields never make two
        /// shots look identical.
        /// </summary>
        private bool And(double? first, double? second)
        {
            if (first.HasValue && second.HasValue)
            {
                return first == second;
            }

            return false;
        }
    }
}
