/*
 * Builds preview view models for image files on background tasks and groups HDR previews into
 * brackets. LoadPreviews and LoadBrackets send each preview through the caller's IProgress as it
 * is handled, and LoadBrackets also returns the bracket list it built. CheckPaths narrows a file
 * list to accepted image paths that are not already shown. Every view model these methods create
 * shares the loaders and preview width given at construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Common.BatchProcessing.Models.Base;
using Common.BatchProcessing.ViewModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;

namespace Common.BatchProcessing.Models
{
    /// <inheritdoc/>
    public class LoadImagesModel : BatchBaseModel
    {
        private readonly int _previewWidth;
        private readonly IPreviewLoader _previewLoader;
        private readonly IExifLoader _exifLoader;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadImagesModel" /> class.
        /// </summary>
        /// <param name="previewLoader">Preview loader</param>
        /// <param name="exifLoader">Exif loader</param>
        /// <param name="data">Batch data</param>
        /// <param name="width">Preview's width</param>
        public LoadImagesModel(IPreviewLoader previewLoader, IExifLoader exifLoader, DataModels.BatchData data, int width) : base(data)
        {
            this._previewLoader = previewLoader.OrThrowIfNull(nameof(previewLoader));
            this._exifLoader = exifLoader.OrThrowIfNull(nameof(exifLoader));
            this._previewWidth = width;
        }

        /// <summary>
        /// Loading previews using MIP
        /// </summary>
        /// <param name="files">File pathes</param>
        /// <param name="progress">progress bar</param>
        /// <returns>Task</returns>
        public Task LoadPreviews(IEnumerable<string> files, IProgress<PreviewViewModel> progress)
        {
            // The fields are copied to locals so the background lambda captures these values
            // rather than the instance.
            var width = this._previewWidth;
            var previewLoader = this._previewLoader;
            var exifLoader = this._exifLoader;
            return Task.Factory.StartNew(() =>
            {
                foreach (var file in files)
                {
                    // Each view model is built on the worker thread; with a Progress<T> created on
                    // the UI thread, the report handler runs on that thread.
                    progress.Report(new PreviewViewModel(previewLoader, exifLoader, file, width));
                }
            });
        }

        /// <summary>
        /// Loading brackets
        /// </summary>
        /// <param name="files">File pathes</param>
        /// <param name="old">Old previews</param>
        /// <param name="progress">progress bar</param>
        /// <returns>Task</returns>
        public Task<ObservableCollection<BracketViewModel>> LoadBrackets(IEnumerable<string> files, IEnumerable<PreviewViewModel> old, IProgress<PreviewViewModel> progress)
        {
            var width = this._previewWidth;
            var previewLoader = this._previewLoader;
            var exifLoader = this._exifLoader;
            return Task.Factory.StartNew(() =>
            {
                // Existing previews are merged with the new ones and sorted by extension, then
                // timestamp, then name, so shots of one file type taken in sequence sit together;
                // OrderBy buffers the whole sequence, so every new view model exists before the
                // first report.
                var previews = files.Select(f => new HDRPreviewViewModel(previewLoader, exifLoader, f, width))
                    .Concat(old.Select(i => (HDRPreviewViewModel)i))
                    .OrderBy(p => p.FileInfo.Extension)
                    .ThenBy(p => p.Timestamp)
                    .ThenBy(p => p.FileInfo.Name);

                var col = new ObservableCollection<BracketViewModel>();
                var added = false;
                foreach (var preview in previews)
                {
                    if (col.Any())
                    {
                        // Only the newest bracket is tried; when it refuses, or no bracket exists
                        // yet and added is still false, the preview starts a new bracket.
                        added = col.Last().Add(preview);
                    }

                    if (!added)
                    {
                        var item = new BracketViewModel();
                        item.Add(preview);
                        col.Add(item);
                    }

                    // Every preview is reported, whether it joined a bracket or started one.
                    progress.Report(preview);
                }

                return col;
            });
        }

        /// <summary>
        /// Checking corrent RAW and ready previews
        /// </summary>
        /// <param name="files">File pathes</param>
        /// <param name="previewsPathes">Ready previews</param>
        /// <returns>Filtered file pathes</returns>
        public Task<IEnumerable<string>> CheckPaths(IEnumerable<string> files, IEnumerable<string> previewsPathes)
        {
            return Task.Factory.StartNew(() =>
            {
                var filtered = Common.Files.Helpers.ImageFileTypes.GetCorrectImagePaths(files);
                if (filtered.Any() && previewsPathes.Any())
                {
                    // Except drops already shown paths and repeats; e.g. filtered A, B, A with
                    // ready B yields A. When either list is empty, the filtered list is returned
                    // without that step.
                    return filtered.Except(previewsPathes).ToArray();
                }

                return filtered;
            });
        }
    }
}
