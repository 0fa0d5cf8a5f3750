/*
 * Exports a document on a background task, choosing which layers go to the export manager and
 * turning the sharpen setting into one named amount. Export builds the target size from the
 * parameters, gets the effect list from GetEffectsForSharpen, then calls one of two ExportImage
 * overloads. The token is not passed to the export manager, so cancellation is checked only before
 * the export call.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Files.Export;
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.Core.Models.Export
{
    /// <summary>
    /// Writes a document through its export manager at the size and with the sharpening the
    /// parameters name. A document with several layers is exported as a whole.
    /// </summary>
    public class ImageExporter
    {
        private const string SharpenAmountName = "Amount";

        public Task Export(ExportParameters parameters, CancellationToken token, ICommonLayersManager layersManager, IExportManager exportManager, IImageDocument document)
        {
            return Task.Run(() =>
            {
                token.ThrowIfCancellationRequested();

                var size    = new Size(parameters.Width, parameters.Height);
                var sharpen = GetEffectsForSharpen(parameters.SharpenType);
                var layers  = document.Layers;

                // Null layers or a single layer take the else branch; with more, every layer is
                // passed along with the last one.
                if (layers != null && layers.Count > 1)
                {
                    exportManager.ExportImage(parameters.CreateMiplExportParameters(null), size, layers, layers.Last(), sharpen);
                }
                else
                {
                    // Without a current layer the first layer is used, or null when the layer list
                    // is null or empty.
                    exportManager.ExportImage(parameters.CreateMiplExportParameters(null), size, document.CurrentLayer ?? layers?.FirstOrDefault(), sharpen);
                }
            }, token);
        }

        /// <summary>
        /// None gives 0, High gives 100.
        /// </summary>
        private static List<KeyValuePair<string, double>> GetEffectsForSharpen(SharpenTypes sharpenType)
        {
            // Casting to double avoids integer division, which would give 0 for every value below
            // High; a value half of High's gives 50.
            double amount = (double)sharpenType / (double)SharpenTypes.High * 100;

            return new List<KeyValuePair<string, double>> { new KeyValuePair<string, double>(SharpenAmountName, amount) };
        }
    }
}
