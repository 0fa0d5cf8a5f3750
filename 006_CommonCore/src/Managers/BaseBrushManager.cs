/*
 * Starts and stops brush drawing on the current image composer and wraps each brush session in a
 * brush local history. BeginBrush picks the drawing target from the current instrument's filter
 * type. It opens the local history, begins drawing, then snapshots the starting mask. FinishBrush
 * ends drawing and the session unless the destination is a mask mode. Around each global image
 * history step, the two event handlers pause drawing and remember the layer and edit ids, then
 * resume on the same target or close the session. The _isBrushInit flag and the two remembered ids
 * carry state between those handlers.
 */
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers.Edits;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Brush;
using Common.Core.Models.History.Actions;

namespace Common.Core.Managers
{
    public class BaseBrushManager : IBrushManager
    {
        /// <summary>
        /// Source of the current composer, its current layer and that layer's current edit, which
        /// every method reads afresh instead of caching.
        /// </summary>
        private readonly IImageComposerStorage _composerStorage;
        private readonly ICurrentInstrumentStorage _instrumentStorage;
        private readonly IBrushHistoryManager _brushHistoryManager;
        private readonly IInstrumentCollapser _instrumentCollapser;
        private readonly INavigationManager _navigationManager;

        /// <summary>
        /// Ids captured when a history step is about to run, compared after the step to decide
        /// whether drawing can resume; reset to empty after each comparison.
        /// </summary>
        private string _lastEditId;
        private string _lastLayerId;
        /// <summary>
        /// True from StartLocalHistory until FinishBrush or an unresumable history step; both
        /// history handlers act only while it is set.
        /// </summary>
        private bool _isBrushInit;

        public BaseBrushManager(
            IImageComposerStorage composerStorage,
            ICurrentInstrumentStorage instrumentStorage, 
            IBrushHistoryManager brushHistoryManager, 
            IInstrumentCollapser instrumentCollapser,
            INavigationManager navigationManager
            )
        {
            _composerStorage = composerStorage;
            _instrumentStorage = instrumentStorage;
            _brushHistoryManager = brushHistoryManager;
            _instrumentCollapser = instrumentCollapser;
            _navigationManager = navigationManager;

            // These handlers stay attached for the instance's lifetime; the history manager raises
            // these events only while its own local history is subscribed.
            _brushHistoryManager.ImageHistoryStepChanging += OnImageHistoryStepChanging;
            _brushHistoryManager.ImageHistoryStepChanged += OnImageHistoryStepChanged;
        }

        public void BeginBrush()
        {
            // Nothing happens unless a composer, a current layer and a current edit all exist.
            var layer = _composerStorage.CurrentImageComposer?.CurrentLayer;
            var edit = layer?.GetCurrentEdit();

            if (layer != null && edit != null)
            {
                var instrumentModel = _instrumentStorage.CurrentInstrument;

                var composer = _composerStorage.CurrentImageComposer;

                // An already active drawing is not restarted, so a second BeginBrush while drawing
                // changes nothing.
                if (composer != null && !composer.IsDrawingActive && instrumentModel != null)
                {
                    switch (instrumentModel.FilterType)
                    {
                        case FilterType.Mask:
                            // Mask brushing needs a non-empty layer id; otherwise no history is
                            // opened and no drawing begins.
                            if (string.IsNullOrEmpty(layer.Id))
                                return;

                            // The local history is opened before drawing begins, so the initial
                            // edit state is captured before any stroke changes it.
                            StartLocalHistory();

                            // On the mask tab the stroke goes to the edit's own mask. Otherwise it
                            // goes to effect mask 0, after making sure an initial edit state is
                            // held.
                            if (instrumentModel.IsMaskTab)
                            {
                                composer.BeginDrawingForEdit(edit.Id, layer.Id);
                            }
                            else
                            {
                                // Stores the edit state only if the history manager does not
                                // already hold an initial state id.
                                _brushHistoryManager.StoreCurrentStateEdit();
                                composer.BeginDrawingForEffectMask(edit.Id, layer.Id, 0);
                            }
                            // Snapshots the mask as the baseline that the first recorded stroke
                            // will be undone back to.
                            AddInitialOperationToUndoRedo();
                            break;
                        case FilterType.BlendedEdit:
                            StartLocalHistory();

                            if (instrumentModel.IsMaskTab)
                            {
                                composer.BeginDrawingForEdit(edit.Id, layer.Id);
                            }
                            else
                            {
                                // Unlike the other effect-mask cases, BlendedEdit targets the
                                // effect mask id from the brush settings rather than 0, and it
                                // does not check the layer id.
                                composer.BeginDrawingForEffectMask(edit.Id, layer.Id, instrumentModel.BrushSettings.EffectMaskID);
                            }
                            AddInitialOperationToUndoRedo();
                            break;
                        case FilterType.RetouchContainer:
                        case FilterType.StampTool:
                        case FilterType.BlurTool:
                            // These tools need a non-empty layer id and always paint into effect
                            // mask 0.
                            if (edit == null || string.IsNullOrEmpty(layer.Id))
                                return;

                            StartLocalHistory();

                            composer.BeginDrawingForEffectMask(edit.Id, layer.Id, 0);
                            AddInitialOperationToUndoRedo();
                            break;
                        case FilterType.LayerMask:
                            StartLocalHistory();
                            // LayerMask draws on the layer itself, so only the layer id is passed.
                            composer.BeginDrawingForLayer(layer.Id);
                            AddInitialOperationToUndoRedo();
                            break;
                        default:
                            // Any other filter type draws into the edit only when the layer id is
                            // non-empty; otherwise no session starts.
                            if (edit != null && !string.IsNullOrEmpty(layer.Id))
                            {
                                StartLocalHistory();

                                composer.BeginDrawingForEdit(edit.Id, layer.Id);
                                AddInitialOperationToUndoRedo();
                            }
                            break;
                    }
                }
            }
        }

        public bool EditAlreadyExists()
        {
            // False when there is no current instrument; otherwise the instrument decides whether
            // its filter has changed.
            return _instrumentStorage.CurrentInstrument?.IsFilterChanged() ?? false;
        }

        public void FinishBrush(NavigationToViewEnum destinationMode)
        {
            var isDrawingActive = _composerStorage.CurrentImageComposer?.IsDrawingActive ?? false;

            // Navigating to a mask mode keeps drawing and the session open, and so does finishing
            // when nothing is being drawn.
            if (!MaskModesManager.Instance.IsMaskMode(destinationMode) && isDrawingActive)
            {
                // Cleared first so the history handlers no longer treat the session as active.
                _isBrushInit = false;
                _composerStorage.CurrentImageComposer?.FinishDrawing();
                FinishLocalHistory();
            }
        }

        private void AddInitialOperationToUndoRedo()
        {
            _brushHistoryManager.AddInitOperation();
        }

        private void StartLocalHistory()
        {
            _brushHistoryManager.StartLocalHistory();
            _isBrushInit = true;
        }

        private void FinishLocalHistory()
        {
            _brushHistoryManager.FinishLocalHistory();
        }

        /// <summary>
        /// Runs just before a global history step. Drawing is finished so the step applies to
        /// committed content, and the target ids are kept for comparison afterwards.
        /// </summary>
        private void OnImageHistoryStepChanging()
        {
            var isDrawingActive = _composerStorage.CurrentImageComposer?.IsDrawingActive ?? false;

            if (isDrawingActive && _isBrushInit)
            {
                _lastLayerId = _composerStorage.CurrentImageComposer?.CurrentLayer?.Id;
                _lastEditId = _composerStorage.CurrentImageComposer?.CurrentLayer?.GetCurrentEdit()?.Id;

                _composerStorage.CurrentImageComposer?.FinishDrawing();
            }
        }

        /// <summary>
        /// Resumes drawing after a history step only when an instrument exists, the current layer
        /// id equals the remembered one, a brush session is active and the current module is
        /// LocalAdjustmentsManuals. For most filter types the current edit id must also match. For
        /// example, if an undo switches the current edit from id "A" to "B", nothing resumes and
        /// the session is closed.
        /// </summary>
        private void OnImageHistoryStepChanged()
        {
            var isEditFound = false;
            var composer = _composerStorage.CurrentImageComposer;
            var instrumentModel = _instrumentStorage.CurrentInstrument;
            var layer = composer?.CurrentLayer;
            var edit = layer?.GetCurrentEdit();
            var currentModule = _navigationManager.GetCurrentModule();

            if (instrumentModel != null && layer != null && layer.Id == _lastLayerId && _isBrushInit && currentModule == NavigationToViewEnum.LocalAdjustmentsManuals)
            {
                switch (edit?.FilterType)
                {
                    case FilterType.RetouchContainer:
                    case FilterType.StampTool:
                    case FilterType.BlurTool:
                        if (edit != null && edit.Id == _lastEditId)
                        {
                            if (composer != null)
                            {
                                composer.BeginDrawingForEffectMask(edit.Id, layer.Id, 0);
                            }

                            isEditFound = true;
                            break;
                        }

                        break;
                    // LayerMask resumes on a matching layer alone, without comparing edit ids.
                    case FilterType.LayerMask:
                        if (composer != null)
                        {
                            composer.BeginDrawingForLayer(layer.Id);
                        }

                        isEditFound = true;
                        break;
                    // This branch resumes drawing on the same edit and keeps local history
                    // open.
                    case FilterType.Mask:
                        if (edit != null && edit.Id == _lastEditId)
                        {
                            if (instrumentModel.IsMaskTab)
                            {
                                composer.BeginDrawingForEdit(edit.Id, layer.Id);
                            }
                            else
                            {
                                composer.BeginDrawingForEffectMask(edit.Id, layer.Id, 0);
                            }

                            isEditFound = true;
                        }

                        break;
                    case FilterType.BlendedEdit:
                        if (edit != null && edit.Id == _lastEditId)
                        {
                            if (composer != null)
                            {
                                if (instrumentModel.IsMaskTab)
                                {
                                    composer.BeginDrawingForEdit(edit.Id, layer.Id);
                                }
                                else
                                {
                                    composer.BeginDrawingForEffectMask(edit.Id, layer.Id, instrumentModel.BrushSettings.EffectMaskID);
                                }
                            }

                            isEditFound = true;
                        }

                        break;
                    default:
                        if (edit != null && edit.Id == _lastEditId)
                        {
                            composer.BeginDrawingForEdit(edit.Id, layer.Id);
                            isEditFound = true;
                        }

                        break;
                }
            }

            // Any case that did not resume drawing ends the brush session and its local history.
            if (!isEditFound)
            {
                _isBrushInit = false;
                FinishLocalHistory();
            }

            // Emptied so the next step compares only against ids captured by its own changing
            // event.
            _lastLayerId = string.Empty;
            _lastEditId = string.Empty;
        }
    }
}
