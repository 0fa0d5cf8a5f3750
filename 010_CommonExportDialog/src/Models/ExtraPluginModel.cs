/*
 * Runs the selected extra PS plugin on the current document. The document is exported to a
 * temporary TIFF through ExportDialogModel, and the plugin result is written back over that file.
 * The result is then loaded as a new layer after the current one and announced with
 * RefreshExtraPluginsEvent, and the temporary file is deleted. The plugin title and path come from
 * the PluginManager singleton's last selection.
 */
using Common.Core.Interfaces;
using Common.Files.Export;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics;
using Common.Plugin;
using Common.Web.Helpers;
using Prism.Events;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Common.ExportDialog.Models;
using System.Threading;
using MiplWrapper;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using Common.Infrastructure.Events;
using Unity;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure;

namespace Common.ExportDialog.Models
{
    public class ExtraPluginModel
    {
        #region private

        private ExportDialogModel _exportDialogModel;
        private readonly IExportInformationProvider _infoProvider;
        private readonly IPluginManager _pluginManager;

        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Resolved from the application container on first use and shared by all instances.
        /// </summary>
        private static readonly Lazy<IImageReaderWrapper> _imageReader = new Lazy<IImageReaderWrapper>(
            () => ApplicationEnvironment.IOContainer.Instance.Resolve<IImageReaderWrapper>());
        
        private static readonly Lazy<ITextureLoader> _textureLoader = new Lazy<ITextureLoader>(
            () => ApplicationEnvironment.IOContainer.Instance.Resolve<ITextureLoader>());

        #endregion

        #region internal
        #endregion

        #region public

        public Func<bool> RequestOverwrite;

        #endregion

        #region ctor

        public ExtraPluginModel(IExportInformationProvider infoProvider)
        {
            _infoProvider = infoProvider.OrThrowIfNull(nameof(infoProvider));
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            _exportDialogModel = new ExportDialogModel();
            _pluginManager = PluginManager.Instance;
        }

        #endregion

        #region public

        public async Task ExportToExtraPluginAsync()
        {
            string pluginTitle = PluginManager.Instance.LastSelectedExtraPsPluginTitle;
            string pluginPath = PluginManager.Instance.LastSelectedExtraPsPluginPath;

            if (_infoProvider == null)
            {
                return;
            }

            // Prefers the title, then the plugin file name when that file exists, else an empty
            // string. Example: no title and an existing path ending in Blur.8bf gives "Blur".
            var pluginName = !string.IsNullOrEmpty(pluginTitle) ?
                                   pluginTitle :
                                   (!string.IsNullOrEmpty(pluginPath) && File.Exists(pluginPath)) ?
                                   Path.GetFileNameWithoutExtension(pluginPath) :
                                   string.Empty;

            Analytics.SendAsync(AnalyticsEventsEnum.ExportToPlugin, pluginName, _infoProvider.Document.Guid).DontAwait();

            // When this returns true the method stops before exporting; the analytics event has
            // already been sent.
            if (_pluginManager.HandleNotInstalledPrimaryPlugin(pluginTitle))
            {
                return;
            }

            // A fresh model each run also brings a fresh path validator, so no overwrite answer is
            // remembered between runs.
            _exportDialogModel = new ExportDialogModel();
            
            // Passing true requests the temp folder, so a stale copy there is deleted rather than
            // renamed.
            string filePath = await _exportDialogModel.ExportImagePlugin(_infoProvider, true);

            // A failed plugin run skips the layer and the refresh, but the temp file is still
            // removed below.
            if (ApplyPsPlugin(filePath, pluginTitle, pluginPath))
            {
                AddImageLayerAfterCurrent(filePath, pluginName);
                _eventAggregator.GetEvent<RefreshExtraPluginsEvent>().Publish();
            }

            // The next time we call the PS Plugin, we need to export it again
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch
                {
                    // Unneeded file handling
                }
            }
        }

        /// <summary>
        /// Reads the TIFF frame, applies the plugin and overwrites the same file with its result.
        /// Returns false, leaving the file as exported, when the plugin produced no image.
        /// </summary>
        private bool ApplyPsPlugin(string path, string pluginTitle, string pluginPath)
        {            
            BitmapFrame? inputImage = _pluginManager.GetTiffBitmapFrame(path);
            var pluginResultImage = _pluginManager.ApplyExtraPsPlugin(inputImage, path, pluginTitle, pluginPath);

            if (pluginResultImage is null)
            {
                return false;
            }

            _pluginManager.SaveTiffBitmapFrame(pluginResultImage, path);

            return true;
        }

        private void AddImageLayerAfterCurrent(string path, string pluginTitle)
        {
            if (_infoProvider is null)
            {
                return;
            }

            // A null load result leaves the document unchanged.
            var pluginLayer = _textureLoader.Value.LoadImage(_imageReader.Value, path, true, true, CancellationToken.None);

            if (pluginLayer is null)
            {
                return;
            }

            // Trailing dots are trimmed, so a title of "Blur..." is applied to the translated
            // pattern as "Blur", giving for example "Blur layer".
            string layerName = string.Format(TranslatorExtension.Translate("{0} layer"), pluginTitle.TrimEnd('.'));

            _infoProvider.Document.LayersService.AddImageLayerAfterCurrent(_infoProvider.Document, pluginLayer, layerName, path, CancellationToken.None, true);
        }
        #endregion

        #region private
        #endregion
    }
}
