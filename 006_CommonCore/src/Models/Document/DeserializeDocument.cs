/*
 * Both public loaders share LoadAsync and differ only in the delegate that builds the document's
 * initial state. LoadAsync reads the main plist file from the cache, requires its history
 * dictionary, runs that delegate, loads the original image as the base layer, rebuilds the history
 * service from the parsed steps and applies the current step's file. A failure is returned as a
 * result with an error code; exceptions are logged and reported as OpenFailed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Helpers.Files;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.HistoryStep;
using Common.Core.Services;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Models.Document
{
    /// <summary>
    /// Opens a document unpacked into its cache: the format-specific loader builds the initial
    /// state, then the saved history is restored and its current step applied.
    /// </summary>
    internal class DeserializeDocument
    {
        public Task<ILoadDocumentResult<T>> LoadDocumentAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific, string path,
            ILoadDocumentResultFactory<T> factory, IRenderManager renderManager, ILayersManager layersManager,
            IBrushService brushService, IUIController uiController, CancellationToken cancellationToken) where T : IImageDocument
        {
            // Only the file name part of path reaches the specific loader.
            return LoadAsync(document, deserializeSpecific, factory, renderManager, layersManager, brushService, uiController,
                rootNode => deserializeSpecific.LoadInitialAsync(rootNode, document, System.IO.Path.GetFileName(path), renderManager, cancellationToken),
                cancellationToken);
        }

        public Task<ILoadDocumentResult<T>> LoadDocumentPluginSmartAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific,
            ILoadDocumentResultFactory<T> factory, IRenderManager renderManager, ILayersManager layersManager,
            IBrushService brushService, IUIController uiController, CancellationToken cancellationToken,
            string originalImagePath, string originalImageName) where T : IImageDocument
        {
            // This delegate ignores the root node and loads from the original image path and name
            // instead.
            return LoadAsync(document, deserializeSpecific, factory, renderManager, layersManager, brushService, uiController,
                rootNode => deserializeSpecific.LoadInitialPluginSmartAsync(document, renderManager, cancellationToken, originalImagePath, originalImageName),
                cancellationToken);
        }

        private static async Task<ILoadDocumentResult<T>> LoadAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific,
            ILoadDocumentResultFactory<T> factory, IRenderManager renderManager, ILayersManager layersManager,
            IBrushService brushService, IUIController uiController,
            Func<PListNet.Nodes.DictionaryNode, Task<ILoadDocumentResult<T>>> loadInitial, CancellationToken cancellationToken)
            where T : IImageDocument
        {
            try
            {
                // Read synchronously even inside this async method; a missing root node is handled
                // like a missing history dictionary.
                var rootNode = PListHelper.GetRootNodeFromFileSync(document.CacheManager.MainFileDocumentPath);
                var historyDict = rootNode?.GetDictionaryNode(ImageDocumentParser.HistoryDictKey);
                if (historyDict == null)
                {
                    // The error info names the missing key.
                    return factory.CreateResult(false, DocumentErrorsEnum.ParsingError, ImageDocumentParser.HistoryDictKey, document);
                }

                var initialResult = await loadInitial(rootNode).ConfigureAwait(false);
                if (!initialResult.IsSuccess)
                {
                    // A failed initial load is returned as it is, with its own error code.
                    return initialResult;
                }

                // The saved steps are applied to the original image as the base layer.
                var original = document.ImageStorage.ImageInfo.FileInfo;
                // Waits for the render, so the history step is applied to a loaded layer; a null
                // file info passes a null path and name.
                await layersManager.LoadImageWaitRenderAsync(document, original?.FullName, original?.Name, null, true, cancellationToken)
                    .ConfigureAwait(false);

                var (steps, currentStep) = ImageDocumentParser.ParseHistory(document.CacheManager, historyDict);
                if (steps.Count == 0)
                {
                    // A history with no steps is reported as an empty document, naming the steps
                    // key.
                    return factory.CreateResult(false, DocumentErrorsEnum.DocumentIsEmpty, ImageDocumentParser.HistoryDictsKey, document);
                }

                document.HistoryService.CreateHistory(steps, currentStep);

                // currentStep indexes steps, and that step's Guid picks the step file in the
                // cache.
                var pathToStep = document.CacheManager.GetNameHistoryStepFile(steps[currentStep].Guid);
                var stepResult = await new DeserializeHistoryStep(uiController, layersManager, brushService)
                    .SetHistoryStep(document, deserializeSpecific, renderManager, layersManager, pathToStep, cancellationToken)
                    .ConfigureAwait(false);

                // Only the step's success and error are kept; the result always carries this
                // document.
                return factory.CreateResult(stepResult.IsSuccess, stepResult.ErrorCode, stepResult.ErrorInfo, document);
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                // Cancellation is caught here too and reported as OpenFailed with the exception's
                // message.
                return factory.CreateResult(false, DocumentErrorsEnum.OpenFailed, ex.Message, document);
            }
        }
    }
}
