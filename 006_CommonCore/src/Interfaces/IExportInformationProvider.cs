/*
 * Supplies what an export needs: the original image path and size, the export file name, flip and
 * rotate info, the document, and its layers and export managers. It is disposable and can set a
 * save checkpoint.
 */
using System;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Interfaces
{
    public interface IExportInformationProvider : IDisposable
    {
        string OriginalImagePath { get; }
        string ExportFileName { get; }
        int OriginalImageWidth { get; }
        int OriginalImageHeight { get; }
        bool IsConstructed { get; }
        FlipRotateInfo FlipRotateInfo { get; }
        ICommonLayersManager GetLayersManager();
        IExportManager GetExportManager();
        void SetSaveCheckPoint();
        IImageDocument Document { get; }
    }
}
