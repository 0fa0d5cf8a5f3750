using Common.Core.Interfaces;
using Common.ExportDialog.Models;
using Common.ExportDialog.ViewModels;
using Common.ExportDialog.Views;
using Common.Files.Export;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Plugin;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Common.ExportDialog
{
    /// <summary>
    /// The export dialog: its choices (which start from the saved ones) for one image or several,
    /// written by ExportDialogModel while the progress indicator shows.
    /// </summary>
    public class ExportDialog : IExportDialog
    {
        /// <summary>
        /// Cancel (or closing the window) exports nothing and reports the export as cancelled.
        /// </summary>
        public void Show(IEnumerable<IExportInformationProvider> infoProviders, ExportParametersType exportParametersType, IExportCallback exportEvents = null)
        {
            var providers = infoProviders.ToList();
            var model = new ExportDialogModel(exportEvents);
            var parameters = CreateParameters(model, providers, exportParametersType);
            var view = new ExportDialogView { DataContext = parameters, Owner = Application.Current.MainWindow };
            view.ExportButton.Click += (sender, args) => view.DialogResult = true;

            if (view.ShowDialog() == true)
            {
                ExportAsync(model, parameters, providers).DontAwaitLogError();
            }
            else
            {
                model.CloseDialog();
            }
        }

        public void ExportWithParameters(IEnumerable<IExportInformationProvider> infoProviders, ExportParametersType exportParametersType, IExportCallback exportEvents = null)
        {
            var providers = infoProviders.ToList();
            var model = new ExportDialogModel(exportEvents);
            ExportAsync(model, CreateParameters(model, providers, exportParametersType), providers).DontAwaitLogError();
        }

        /// <summary>
        /// In plug-in mode the image goes back to the host through ExportDialogModel.ExportImagePlugin,
        /// which is awaited; nothing asks for it here.
        /// </summary>
        public void StartExportForPlugin(CancellationTokenSource tokenSource) => throw new NotSupportedException();

        public string ExportImagePlugin(IExportImageInfo imageData, IExportInformationProvider infoProvider, bool useTempFolder = false) => throw new NotSupportedException();

        public void ExportToExtraPlugin(IExportInformationProvider infoProvider)
        {
            new ExtraPluginModel(infoProvider).ExportToExtraPluginAsync().DontAwaitLogError();
        }

        /// <summary>
        /// One image keeps its size and is named after it; several go to the last export folder. The
        /// fixed formats replace the saved format.
        /// </summary>
        private static ParametersViewModel CreateParameters(ExportDialogModel model, List<IExportInformationProvider> providers, ExportParametersType exportParametersType)
        {
            var size = model.GetImageSize(providers[0]);
            var filePath = model.GetFilePath(providers[0]);
            var parameters = providers.Count == 1
                ? new ParametersViewModel(size.Width, size.Height) { FilePath = filePath }
                : new ParametersViewModel { FileLocationPath = Path.GetDirectoryName(filePath) };

            switch (exportParametersType)
            {
                case ExportParametersType.JPEG100:
                case ExportParametersType.JPEG80:
                    parameters.SelectedFormat = FileFormats.Jpg;
                    parameters.Quality = exportParametersType == ExportParametersType.JPEG100 ? 100 : 80;
                    break;
                case ExportParametersType.TIFF16:
                case ExportParametersType.TIFF8:
                    parameters.SelectedFormat = FileFormats.Tiff;
                    parameters.SelectedColorDepth = exportParametersType == ExportParametersType.TIFF16 ? ColorDepths.Bpp16 : ColorDepths.Bpp8;
                    break;
            }

            return parameters;
        }

        private static Task ExportAsync(ExportDialogModel model, ParametersViewModel parameters, List<IExportInformationProvider> providers)
        {
            return providers.Count == 1
                ? model.ExportImage(providers[0], parameters.AsExportParameters(), PluginManager.Instance.IsPluginMode)
                : model.ExportImages(parameters.AsExportParameters(providers));
        }
    }
}
