/*
 * Connects history state files with the UI. GetHistoryStateRootNode loads a state file as a
 * property-list dictionary, and HistoryStepsChanged pushes the step list, the current step and the
 * user-change flag to the UI. HistoryCurrentStepChanged first restores the document to the chosen
 * step through SetHistoryStepDocumentModel, using the cache file named after the step's Guid. Only
 * then does it tell the UI which step is current.
 */
using Common.Core.DataModels.History;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.History;
using Common.Core.Services;
using Common.Infrastructure.Extensions;
using PListNet.Nodes;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Unity;

namespace Common.Core.Managers
{
    public class HistoryManager
    {
        readonly IUIController _uiController;
        readonly IHistoryStateLoader _historyStateLoader;

        /// <summary>
        /// Marks this as the constructor Unity uses; both dependencies are required and checked for
        /// null.
        /// </summary>
        [InjectionConstructor]
        public HistoryManager(
            IUIController uiController,
            IHistoryStateLoader historyStateLoader)
        {
            _historyStateLoader = historyStateLoader.OrThrowIfNull(nameof(historyStateLoader));
            _uiController = uiController.OrThrowIfNull(nameof(uiController));
        }

        public DictionaryNode GetHistoryStateRootNode(string pathToState)
        {
            // The second argument to Load is always false here.
            return _historyStateLoader.Load(pathToState, false);
        }

        public void HistoryStepsChanged(IEnumerable<IHistoryStepInfo> list, string currentStepId, bool canUpdate = true)
        {
            _uiController.HistoryStepsChanged(list);
            _uiController.HistoryCurrentStepChanged(currentStepId);
            _uiController.HistoryUserChangedStep(canUpdate);
        }

        internal async Task HistoryCurrentStepChanged<T>(T document, IDeserializeSpecific<T> deserializeSpecific, HistoryStepInfo historyStep, IRenderManager renderManager, ILayersManager layersManager, IBrushService brushService, CancellationToken cancellationToken, bool canUpdate = true) where T : IImageDocument
        {
            // ConfigureAwait(false) means the UI notifications below may run on a thread-pool
            // thread rather than in the caller's context.
            await ToStepAsync(document, deserializeSpecific, historyStep, renderManager, layersManager, brushService, cancellationToken).ConfigureAwait(false);
            _uiController.HistoryCurrentStepChanged(historyStep.Guid);
            _uiController.HistoryUserChangedStep(canUpdate);
        }

        private Task<Infrastructure.Enums.DocumentErrorsEnum> ToStepAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific, HistoryStepInfo historyStep, IRenderManager renderManager, ILayersManager layersManager, IBrushService brushService, CancellationToken cancellationToken) where T : IImageDocument
        {
            // Cancellation is checked here only before any work starts; SetStepAsync receives the
            // token for any later checks.
            cancellationToken.ThrowIfCancellationRequested();
            var pathToState = document.CacheManager.GetNameHistoryStepFile(historyStep.Guid);
            // A new model is built for each step change from the UI controller, the passed-in
            // managers and the state loader.
            var setHistoryStepDocumentModel = new SetHistoryStepDocumentModel(_uiController, renderManager, layersManager, brushService, _historyStateLoader);
            return setHistoryStepDocumentModel.SetStepAsync(document, deserializeSpecific, pathToState, cancellationToken);
        }
    }
}
