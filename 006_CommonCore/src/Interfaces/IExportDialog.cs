using Common.Files.Export;
using Common.ImageProcessing.Primitives;
using System.Collections.Generic;
using System.Threading;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Export dialog interface.
    /// </summary>
    public interface IExportDialog
    {
        /// <summary>
        /// Start export for plugin.
        /// </summary>
        /// <param name="tokenSource">Token source.</param>
        void StartExportForPlugin(CancellationTokenSource tokenSource);

        /// <summary>
        /// Show export dialog.
        /// </summary>
        /// <param name="infoProviders">Information for export.</param>
        /// <param name="exportParametersType">Export parameters type.</param>
        /// <param name="exportEvents">Export events.</param>
        void Show(IEnumerable<IExportInformationProvider> infoProviders, ExportParametersType exportParametersType, IExportCallback exportEvents = null);

        /// <summary>
        /// Export images without UI.
        /// </summary>
        /// <param name="infoProviders">Information for export.</param>
        /// <param name="exportParametersType">Export parameters type.</param>
        /// <param name="exportEvents">Export events.</param>
        void ExportWithParameters(IEnumerable<IExportInformationProvider> infoProviders, ExportParametersType exportParametersType, IExportCallback exportEvents = null);

        /// <summary>
        /// Export image to plugins.
        /// </summary>
        /// <param name="imageData">Image data.</param>
        /// <param name="infoProvider">Information provider.</param>
        /// <param name="useTempFolder">Export image in temp folder.</param>
        /// <returns>Export path.</returns>
        string ExportImagePlugin(IExportImageInfo imageData, IExportInformationProvider infoProvider, bool useTempFolder = false);

        /// <summary>
        /// Export images to plugin.
        /// </summary>
        /// <param name="infoProvider">Information provider.</param>
        void ExportToExtraPlugin(IExportInformationProvider infoProvider);
    }
}
