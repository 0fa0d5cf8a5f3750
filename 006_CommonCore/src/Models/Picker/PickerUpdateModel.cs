/*
 * Samples a small grid of pixel colors around a picked position by rendering part of the image on
 * a separate copy of the document's processing. StartUpdateAsync must finish first, because it
 * creates that copy on the main queue and stores it. GetPickerMatrix then works out the region to
 * render and the grid inside it, queues a render, and raises PreviewMatrixDataChanged with the
 * grid when the render returns. After StopUpdate removes the copy, picks produce no callback until
 * the next start.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using IProcessingSettings = Common.Infrastructure.Interfaces.IProcessingSettings;
using Common.Core.Operations;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using MiplWrapper;

namespace Common.Core.Models.Picker
{
    public class PickerUpdateModel
    {
        /// <summary>
        /// Receives Width times Height cells in row order, with null for cells outside the rendered
        /// region; it is invoked from the render task's continuation.
        /// </summary>
        public Action<List<ColorData>> PreviewMatrixDataChanged;

        private readonly Size _minProcessingSize = new Size(50, 50);
        private readonly ManualResetEventSlim _resetEventCopyProcessing;
        private readonly IProcessingSettings _processingSettings;
        private readonly PickerSettingsHelper _pickerSettingsHelper;
        private IProcessing _copyProcessing;
        private Size _matrixSize = new Size(5, 5);
        private Size _processingSize;
        private int _processingHalfWidth;
        private int _processingHalfHeight;
        private int _matrixHalfWidth;
        private int _matrixHalfHeight;

        public PickerUpdateModel(IProcessingSettings processingSettings)
        {
            _processingSettings = processingSettings.OrThrowIfNull(nameof(processingSettings));
            InitSizes();
            _pickerSettingsHelper = new PickerSettingsHelper();
            _resetEventCopyProcessing = new ManualResetEventSlim();
        }

        /// <summary>
        /// Forces both sizes to odd values around a centre pixel. The 5x5 grid has halves of 2 and
        /// stays 5x5. The 50x50 minimum has halves of 25, max(25, 2) keeps 25, and the processing
        /// region becomes 51x51, so the grid always fits inside it.
        /// </summary>
        private void InitSizes()
        {
            _matrixHalfWidth = _matrixSize.Width / 2;
            _matrixHalfHeight = _matrixSize.Height / 2;
            _matrixSize = new Size(_matrixHalfWidth * 2 + 1, _matrixHalfHeight * 2 + 1);

            _processingHalfWidth = _minProcessingSize.Width / 2;
            _processingHalfHeight = _minProcessingSize.Height / 2;
            _processingHalfWidth = Math.Max(_processingHalfWidth, _matrixHalfWidth);
            _processingHalfHeight = Math.Max(_processingHalfHeight, _matrixHalfHeight);
            _processingSize = new Size(_processingHalfWidth * 2 + 1, _processingHalfHeight * 2 + 1);
        }

        /// <summary>
        /// Returns nothing: a rejected position produces no callback, and an accepted one delivers
        /// its grid later through PreviewMatrixDataChanged.
        /// </summary>
        public void GetPickerMatrix(IImageDocument document, Point pixelPosition)
        {
            var res = InitNewPosition(document,
                                      pixelPosition,
                                      _processingSize,
                                      _matrixSize,
                                      _processingHalfWidth,
                                      _processingHalfHeight,
                                      _matrixHalfWidth,
                                      _matrixHalfHeight);

            if (!res.IsValidRect)
            {
                return;
            }

            var processingRect = res.ProcessingRect;
            var matrixRect = res.MatrixRect;
            var matrixRectPart = res.MatrixRectPart;
            ProcessPickerImage(document, _copyProcessing, _pickerSettingsHelper, PreviewMatrixDataChanged, processingRect, _processingSize, matrixRect, matrixRectPart);
        }

        private static (bool IsValidRect, Rectangle ProcessingRect, Rectangle MatrixRect, Rectangle MatrixRectPart) InitNewPosition(
            IImageDocument document,
            Point pixelPosition,
            Size processingSize,
            Size matrixSize,
            int processingHalfWidth,
            int processingHalfHeight,
            int matrixHalfWidth,
            int matrixHalfHeight)
        {
            var imageSize = new Rectangle(new Point(), document.ImageStorage.ImageInfo.CurrentImageSize);
            // Rejects positions outside the image, images narrower or shorter than the processing
            // region, and positions on column 0 or row 0.
            if (!imageSize.Contains(pixelPosition) || imageSize.Width < processingSize.Width || imageSize.Height < processingSize.Height || pixelPosition.X == 0 || pixelPosition.Y == 0)
            {
                return (false, Rectangle.Empty, Rectangle.Empty, Rectangle.Empty);
            }

            // The region ends half a region past the pixel, clamped to the last image pixel, and
            // starts one full region size before that end, clamped to 0. For pixel (100, 100) in a
            // 1000x800 image, the end is (125, 125) and the start is (74, 74), so the region spans
            // 74..124 on each axis. The grid starts at the pixel minus the half minus 1, which is
            // (97, 97), so it spans 97..101.
            var lastProcessingPoint = new Point(Math.Min(pixelPosition.X + processingHalfWidth, imageSize.Width - 1), Math.Min(pixelPosition.Y + processingHalfHeight, imageSize.Height - 1));
            var processingPoint = new Point(Math.Max(lastProcessingPoint.X - processingSize.Width, 0), Math.Max(lastProcessingPoint.Y - processingSize.Height, 0));
            var processingRect = new Rectangle(processingPoint, processingSize);
            var matrixLocation = new Point(pixelPosition.X - matrixHalfWidth - 1, pixelPosition.Y - matrixHalfHeight - 1);
            var matrixEntireRect = new Rectangle(matrixLocation, matrixSize);
            var matrixPartRect = new Rectangle(matrixLocation, matrixSize);
            // Clips the grid to the region, then shifts both rectangles into region coordinates;
            // in the example both become (23, 23, 5, 5). At pixel (1, 1) the region starts at (0,
            // 0), the full grid is (-2, -2, 5, 5) and the clipped part is (0, 0, 3, 3).
            matrixPartRect.Intersect(processingRect);
            matrixPartRect.X -= processingPoint.X;
            matrixPartRect.Y -= processingPoint.Y;

            matrixEntireRect.X -= processingPoint.X;
            matrixEntireRect.Y -= processingPoint.Y;

            return (true, processingRect, matrixEntireRect, matrixPartRect);
        }

        public async Task<bool> StartUpdateAsync(IImageDocument document)
        {
            // The copy is created on the main queue with the Picker type and the injected
            // settings; the method returns true once it has been stored and subscribed.
            var copyProcessingOperation =
                new PauseOperation<IProcessing>(processingMain => document.ProcessingManager.CreateCopyProcessing(processingMain, ProcessingTypeEnum.Picker, _processingSettings));
            var processing = await document.ProcessingManager.EnqueueOperationMainAsync(copyProcessingOperation);
            _copyProcessing = processing;
            _copyProcessing.RenderFinished += PickerRenderFinished;
            return true;
        }

        public void StopUpdate(IImageDocument document)
        {
            CleanCopyProcessing(document);
        }

        /// <summary>
        /// Signals the reset event even when there is no copy. It then detaches the handler,
        /// unregisters the copy and clears the field, so later picks stop at the null check in
        /// AddRenderOperation.
        /// </summary>
        private void CleanCopyProcessing(IImageDocument document)
        {
            _resetEventCopyProcessing?.Set();
            if (_copyProcessing == null)
            {
                return;
            }

            _copyProcessing.RenderFinished -= PickerRenderFinished;
            document.ProcessingManager.UnregisterProcessing(_copyProcessing);
            _copyProcessing = null;
        }

        private static void ProcessPickerImage(IImageDocument document,
                                               IProcessing processing,
                                               PickerSettingsHelper settingsHelper,
                                               Action<List<ColorData>> action,
                                               Rectangle processingRect,
                                               Size processingSize,
                                               Rectangle matrixRect,
                                               Rectangle matrixRectPart)
        {
            AddRenderOperation(document, processing, settingsHelper, action, processingRect, processingSize, matrixRect, matrixRectPart);
        }

        private void PickerRenderFinished(IRenderResult result)
        {
        }

        private static void AddRenderOperation(IImageDocument document,
                                               IProcessing processing,
                                               PickerSettingsHelper settingsHelper,
                                               Action<List<ColorData>> action,
                                               Rectangle processingRect,
                                               Size processingSize,
                                               Rectangle matrixRect,
                                               Rectangle matrixRectPart)
        {
            // The field is null before StartUpdateAsync completes and after StopUpdate; the pick
            // is dropped in that case.
            if (processing == null)
            {
                return;
            }

            // Renders only processingRect at processingSize with the current flip-rotate info; a
            // null render result produces no callback.
            var setting = settingsHelper.CreateRenderSettingForPicker(document.ImageStorage.FlipRotateInfo, processingRect, processingSize);
            document.ProcessingManager.AddRenderOperationCopyProcessingAsync(processing, setting)
                    .ContinueWith(t =>
                                  {
                                      if (t.Result != null)
                                      {
                                          var matrix = GetPickerMatrix(matrixRect, matrixRectPart, t.Result.ImageCurrent.MiplImage);
                                          action.Invoke(matrix);
                                      }
                                  });
        }

        /// <summary>
        /// Rebuilds the full grid from the pixels of the clipped part, read as rows of the part's
        /// width. In the (1, 1) example, the 3x3 part yields 9 values and diffX and diffY are 0 -
        /// (-2) = 2. The part moves to (2, 2, 3, 3) in grid coordinates, and cell (x, y) takes
        /// value (y - 2) * 3 + (x - 2) for x and y in 2..4, so 9 of the 25 cells hold colors and 16
        /// are null.
        /// </summary>
        private static List<ColorData> GetPickerMatrix(Rectangle matrixRect, Rectangle matrixRectPart, MiplImageData miplImage)
        {
            var entiryMatrix = miplImage.GetPixels(matrixRectPart).ToList();
            var diffX = matrixRectPart.Location.X - matrixRect.Location.X;
            var diffY = matrixRectPart.Location.Y - matrixRect.Location.Y;
            matrixRectPart.X -= matrixRect.X;
            matrixRectPart.Y -= matrixRect.Y;
            var result = new List<ColorData>();
            for (int y = 0; y < matrixRect.Height; ++y)
            {
                for (int x = 0; x < matrixRect.Width; ++x)
                {
                    var colorData = matrixRectPart.Contains(new Point(x, y))
                                        ? entiryMatrix[(y - diffY) * matrixRectPart.Width + x - diffX]
                                        : null;
                    result.Add(colorData);
                }
            }

            return result;
        }
    }
}
