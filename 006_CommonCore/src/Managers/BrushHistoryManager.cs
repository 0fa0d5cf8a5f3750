/*
 * Records the steps of a brush masking session in the shared local operation manager and replays
 * them through StateChanged. Each mask or parameter change becomes a revertible operation that
 * pairs a model of the new state with a memento of the previous one. Each model also carries the
 * initial edit or layer state id captured when the session opened. AI masking objects are tracked
 * per masking type, and every mask step stores a copy of them so undo can restore them. The image
 * operation manager's history events are relayed to ImageHistoryStepChanging/Changed only between
 * StartLocalHistory and FinishLocalHistory.
 */
using Common.Core.Extensions;
using Common.Core.Interfaces.Brush;
using Common.Core.Interfaces.Instruments;
using Common.Core.Interfaces.History;
using Common.Core.Models.Brush;
using Common.Core.Models.History;
using Common.Core.Models.State;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Logics.Loggers;
using Sydalin.DAM.Core.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Core.Interfaces;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.ImageProcessing.Primitives;

namespace Common.Core.Managers
{
    public class BrushHistoryManager : IBrushHistoryManager, ILocalHistoryManager
    {
        private readonly IImageComposerStorage _composerStorage;
        private readonly ICurrentInstrumentStorage _instrumentStorage;
        private readonly ILocalOperationManager _localOperationManager;

        public IImageComposer ImageComposer => _composerStorage.CurrentImageComposer;
        public IImageOperationManager ImageOperationManager { get; }
        public IHistoryNavigator HistoryNavigator { get; }
        public bool IsStartLocalHistory => _localOperationManager.IsStartLocalHistory;
        /// <summary>
        /// The latest recorded or restored state; the next mask operation uses it as the state to
        /// revert to.
        /// </summary>
        private IMaskingLocalHistoryInfo _currentHistoryInfo;

        /// <summary>
        /// Lists here are changed in place by the add and remove methods, so each recorded step
        /// copies them.
        /// </summary>
        private Dictionary<MaskingType, List<AIMaskingObject>> _maskingObjects = new();

        public event Action ImageHistoryStepChanging;
        public event Action ImageHistoryStepChanged;
        public event Action<LocalHistoryStepEventArgs> LocalHistoryStepChanged;

        public BrushHistoryManager(IImageComposerStorage imageComposerStorage, ICurrentInstrumentStorage instrumentStorage, ILocalOperationManager localOperationManager, IImageOperationManager imageOperationManager, IHistoryNavigator historyNavigator)
        {
            _composerStorage = imageComposerStorage;
            _instrumentStorage = instrumentStorage;
            _localOperationManager = localOperationManager;
            ImageOperationManager = imageOperationManager;
            HistoryNavigator = historyNavigator;
        }

        public void StartLocalHistory()
        {
            // A session already in progress is left untouched, so repeated calls do not reset
            // history or the initial state.
            if (!_localOperationManager.IsStartLocalHistory)
            {
                // Unsubscribing first keeps the relay handlers from being attached twice.
                UnsubscribeHistoryEvents();
                _localOperationManager.StartLocalHistory(null);
                SubscribeHistoryEvents();
                // Resets the current state to an empty mask with masking type None. Because
                // MaskingObjects is null, StateChanged also empties the tracked masking objects
                // and notifies listeners.
                StateChanged(new MaskingLocalHistoryInfo() { MaskId = string.Empty, MaskingType = MaskingType.None });
                StoreCurrentStateEdit();
            }
        }

        public void StoreCurrentStateEdit()
        {
            if (string.IsNullOrEmpty(_localOperationManager.InitialEditStateId))
            {
                // For LayerMask the layer properties are stored, otherwise the current edit. The
                // first non-empty id is kept until FinishLocalHistory clears it.
                _localOperationManager.InitialEditStateId = _instrumentStorage?.CurrentInstrument?.FilterType == FilterType.LayerMask ? ImageComposer?.CurrentLayer?.StoreLayerProperties() : GetCurrentEditState();
            }
        }

        public void FinishLocalHistory()
        {
            if (_localOperationManager.IsStartLocalHistory)
            {
                UnsubscribeHistoryEvents();
                _localOperationManager.FinishLocalHistory();
                // Cleared so the next session captures its own initial state.
                _localOperationManager.InitialEditStateId = null;
            }
        }

        public void AddInitOperation()
        {
            // Only sets the baseline state; no operation is added to history here.
            _currentHistoryInfo = new MaskingLocalHistoryInfo()
            {
                MaskId = ImageComposer?.StoreMask(),
                MaskingType = MaskingType.None
            };
        }

        public void AddOperation(MaskingType maskingType) => AddOperation(maskingType, null);

        public void AddOperation(MaskingType maskingType, object data)
        {
            // Copies every list into a read-only snapshot so later additions or removals do not
            // change this step.
            var maskingObjects = _maskingObjects.ToDictionary(i => i.Key, i => (IReadOnlyList<AIMaskingObject>)i.Value.ToList().AsReadOnly());

            var info = new MaskingLocalHistoryInfo()
            {
                MaskId = ImageComposer?.StoreMask(),
                Data = data,
                MaskingType = maskingType,
                MaskingObjects = new ReadOnlyDictionary<MaskingType, IReadOnlyList<AIMaskingObject>>(maskingObjects),
            };

            // A step is added only when a previous state exists and the mask was stored with a
            // non-empty id. Otherwise the new info only becomes the baseline. For example, after
            // AddInitOperation the first stroke yields one operation that reverts to the initial
            // mask.
            if (_currentHistoryInfo != null && !string.IsNullOrEmpty(info.MaskId))
            {
                var lastState = new Memento<IMaskingLocalHistoryInfo>(_currentHistoryInfo);
                // LayerMask sessions use a layer-based model, all others a mask model; both
                // receive the same info and initial state id.
                var statefullModel = _instrumentStorage?.CurrentInstrument?.FilterType == FilterType.LayerMask
                    ? new LayerMaskingStatefullModel(info, _localOperationManager.InitialEditStateId, this)
                    : new MaskingStatefullModel(info, _localOperationManager.InitialEditStateId, this)
                    as IStatefullObject<IMaskingLocalHistoryInfo>;

                var maskOperation = new LocalRevertibleOperation<IMaskingLocalHistoryInfo>(statefullModel, lastState);

                _localOperationManager.AddOperation(maskOperation, lastState);
            }

            _currentHistoryInfo = info;
        }

        public void AddMaskingObjectOperation(MaskingType maskingType, AIMaskingObject maskingObject)
        {
            if (!_maskingObjects.ContainsKey(maskingType))
            {
                _maskingObjects[maskingType] = new List<AIMaskingObject>();
            }

            var maskingObjectsList = _maskingObjects[maskingType];

            // Adding an object already present for that type records no step.
            if (!maskingObjectsList.Contains(maskingObject))
            {
                maskingObjectsList.Add(maskingObject);

                AddOperation(maskingType);
            }
        }

        public void AddRemoveMaskingObjectOperation(MaskingType maskingType, AIMaskingObject maskingObjectInfo)
        {
            // Removal records a step only when the type has a list that contains the object.
            if (_maskingObjects.TryGetValue(maskingType, out List<AIMaskingObject> list) && list.Contains(maskingObjectInfo))
            {
                list.Remove(maskingObjectInfo);

                AddOperation(maskingType);
            }
        }

        public void AddSetParam(double value, double oldValue, Action<double> setParamValue)
        {
            // The old value is the memento that undo restores through setParamValue; no mask
            // snapshot is taken.
            var lastState = new Memento<double>(oldValue);
            var setParamOperation = new LocalRevertibleOperation<double>(new ParamStatefullModel(value, this, _localOperationManager.InitialEditStateId, setParamValue), lastState);
            _localOperationManager.AddOperation(setParamOperation, lastState);
        }

        public void AddSetOptionalParam(object value, object oldValue, Action<object> setParamValue)
        {
            var lastState = new Memento<object>(oldValue);
            var setParamOperation = new LocalRevertibleOperation<object>(new OptionalParamStatefullModel(value, this, _localOperationManager.InitialEditStateId, setParamValue), lastState);
            _localOperationManager.AddOperation(setParamOperation, lastState);
        }

        public void StateChanged(object state)
        {
            // The restored state becomes current, and masking objects are rebuilt as new lists so
            // later edits do not change the stored snapshot.
            _currentHistoryInfo = state as IMaskingLocalHistoryInfo;

            _maskingObjects = _currentHistoryInfo.MaskingObjects?.ToDictionary(i => i.Key, i => i.Value.ToList()) ?? new();

            // A listener's exception is logged rather than thrown, so state restoration completes
            // even if a subscriber fails.
            try
            {
                LocalHistoryStepChanged?.Invoke(new MaskingLocalHistoryStepEventArgs() { MaskingType = _currentHistoryInfo.MaskingType, Data = _currentHistoryInfo.Data, MaskingObjects = _currentHistoryInfo.MaskingObjects });
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        private void OnImageHistoryStepChanging()
        {
            ImageHistoryStepChanging?.Invoke();
        }

        private void OnImageHistoryStepChanged()
        {
            ImageHistoryStepChanged?.Invoke();
        }

        private void SubscribeHistoryEvents()
        {
            ImageOperationManager.ImageHistoryStepChanging += OnImageHistoryStepChanging;
            ImageOperationManager.ImageHistoryStepChanged += OnImageHistoryStepChanged;
        }

        private void UnsubscribeHistoryEvents()
        {
            ImageOperationManager.ImageHistoryStepChanging -= OnImageHistoryStepChanging;
            ImageOperationManager.ImageHistoryStepChanged -= OnImageHistoryStepChanged;
        }

        private string GetCurrentEditState()
        {
            // Without an edit id on the current instrument the state is an empty string, which
            // StoreCurrentStateEdit treats as nothing stored.
            if (!string.IsNullOrEmpty(_instrumentStorage?.CurrentInstrument?.EditId))
            {
                return ImageComposer?.CurrentLayer?.StoreCurrentEdit();
            }

            return string.Empty;
        }
    }
}
