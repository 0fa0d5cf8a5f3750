/*
 * Exports an image at a given size, from one layer or from a list of layers plus a last layer,
 * with sharpen effects given as string-double pairs. ExportProsessingFinished is an event with no
 * arguments.
 */
using System.Collections.Generic;
using System.Drawing;
using MiplWrapper;

namespace Common.Core.Interfaces
{
    public interface IExportManager
    {
        void ExportImage(MiplExportParameters parameters, Size size, ILayer layer, List<KeyValuePair<string, double>> effectsForSharpen);
        void ExportImage(MiplExportParameters parameters, Size size, List<ILayer> layers, ILayer lastLayer, List<KeyValuePair<string, double>> effectsForSharpen);
        event System.Action ExportProsessingFinished;
    }
}
