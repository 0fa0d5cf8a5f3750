/*
 * Declares a disposable panorama builder that reports its results through events rather than
 * return values. The generation, preview and crop preview methods all return void, and rendered
 * pixels arrive through the image, low image, preview export and underlay events. Callers read
 * crop descriptions and the canvas size, and set the projection, shift and rotation. Setup and
 * fast render are each bracketed by a Start call and a Finish call.
 */
using System;
using Common.Infrastructure.Events.EventArgs;
using Common.ImageProcessing.Primitives;

namespace Common.Infrastructure.ImageProcessing.Composer
{
    public interface IPanoramaComposer : IDisposable
    {
        string PanoramaGuid { get; }

        /// <summary>
        /// CanvasSize and GetCanvasSize both expose an IntSize. InitCanvasSize below is documented
        /// as the step that obtains it for stitching.
        /// </summary>
        IntSize CanvasSize { get; }

        event Action<RenderImageArgs> ImageDataChanged;

        event Action<RenderImageArgs> LowImageDataChanged;

        event Action<RenderImageArgs> PreviewExportChanged;

        event Action<IExportImageInfo> ExportRequested;

        event Action<ICommonImageInfo, IntRect> CropEntered;
        event Action<bool, IntRect> PanoramaLoaded;
        event Action<float> PanoramaLoadPhaseChanged;
        event Action<RenderImageArgs, IntRect> UnderlayDataChanged;

        bool IsRenderVisibleRect(IntRect renderRect);

        ICropAdjustment GetCurrentCropDescription();

        ICropAdjustment GetFinalCropDescription();

        /// <summary>
        /// Unlike GeneratePreviewPanorama, this takes no target size.
        /// </summary>
        void GeneratePanorama(
            ICropAdjustment cropAdjustment,
            ImageContext imageContext,
            string profile);

        void GeneratePreviewPanorama(
            ICropAdjustment cropAdjustment,
            ImageContext imageContext,
            string profile,
            IntSize previewSize);

	    void CleanComposer();

        void RaiseUpdateComposer();

        void ResetAlignmentAdjustments();

        void StartSetup();

        void FinishSetup();

        void StartFastRender();

        void FinishFastRender();

        IntSize GetCanvasSize();

        void GetCropPreview(IntSize size);

        void ChangeProjectionType(WarpTypeEnum type);

        void SetShiftVector(Offset point);

        Offset GetCurrentCenterPointPosition();

        void SetRotation(float angle);

        float GetRotation();

        /// <summary>
        /// Need for stitching panorama photos.
        /// In this method we will get canvas size.
        /// </summary>
        void InitCanvasSize();

        /// <summary>
        /// Cancel all operations ignoring their status.
        /// </summary>
        void CancelAll();
    }
}
