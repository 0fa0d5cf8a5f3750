/*
 * Records mask and erase snapshots of the current image composer as undoable steps in a local
 * history session. StartLocalHistory opens the session on the local operation manager and stores a
 * baseline, and each later AddMaskOperationToUndoRedo or AddEraseOperationToUndoRedo pushes one
 * operation. That operation pairs the previous snapshot, as the undo memento, with the new one.
 * _currentHistoryInfo carries the last snapshot between calls, and _currentEditStateId ties every
 * snapshot of a session to one stored layer edit. The image operation manager's step events are
 * re-raised only while a session is open.
 */
using Common.Core.DataModels;
using Common.Core.Images;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.Brush;
using Common.Core.Models.History;
using Common.Core.Models.State;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces.Image;
using Common.Infrastructure.Logics;
using Sydalin.DAM.Core.Models;

namespace Common.Core.Managers;

public class EraseHistoryManager : ILocalHistoryManager
{
    private readonly IImageComposerStorage _composerStorage;
    private readonly ILocalOperationManager _localOperationManager;
    /// <summary>
    /// Last recorded snapshot and the undo side of the next operation; when it is null, the next
    /// add records nothing and only sets the baseline.
    /// </summary>
    private EraseHistoryInfo? _currentHistoryInfo;

    /// <summary>
    /// Captured at most once per session by StoreEraseCurrentState and cleared by
    /// FinishLocalHistory.
    /// </summary>
    private string? _currentEditStateId;

    public EraseHistoryManager(IImageComposerStorage imageComposerStorage, ILocalOperationManager localOperationManager, IImageOperationManager imageOperationManager, IHistoryNavigator historyNavigator)
    {
        _composerStorage = imageComposerStorage;
        _localOperationManager = localOperationManager;
        ImageOperationManager = imageOperationManager;
        HistoryNavigator = historyNavigator;
    }

    public IImageComposer? ImageComposer => _composerStorage.CurrentImageComposer;
    public IImageOperationManager ImageOperationManager { get; }
    public IHistoryNavigator HistoryNavigator { get; }

    public event Action? ImageHistoryStepChanging;

    public event Action? ImageHistoryStepChanged;

    public event Action<LocalHistoryStepEventArgs>? LocalHistoryStepChanged;

    public void StartLocalHistory(int? sizeLocalHistory = null)
    {
        // Removing the handlers before adding them keeps repeated starts from attaching them
        // twice.
        UnsubscribeHistoryEvents();

        _localOperationManager.StartLocalHistory(sizeLocalHistory);
        SubscribeHistoryEvents();

        // string.Empty is not an EraseHistoryInfo, so this clears _currentHistoryInfo. The
        // following mask add then finds no previous snapshot, records no operation and only stores
        // the baseline.
        StateChanged(string.Empty);

        AddMaskOperationToUndoRedo();
    }

    public void FinishLocalHistory()
    {
        UnsubscribeHistoryEvents();

        // The next session will capture a fresh layer edit id instead of reusing this one.
        _currentEditStateId = null;

        _localOperationManager.FinishLocalHistory();
    }

    public void AddMaskOperationToUndoRedo()
    {
        // A mask-only snapshot has an empty erase id; a missing composer gives a null mask id,
        // which AddOperationToUndoRedo will not record.
        var maskHistory = new EraseHistoryInfo(ImageComposer?.StoreMask(), string.Empty, _currentEditStateId);

        AddOperationToUndoRedo(maskHistory);
    }

    public void AddEraseOperationToUndoRedo()
    {
        var maskHistory = new EraseHistoryInfo(ImageComposer?.StoreMask(), ImageComposer?.StoreErase(), _currentEditStateId);

        AddOperationToUndoRedo(maskHistory);
    }

    public void StateChanged(object stateId)
    {
        // Any argument that is not an EraseHistoryInfo yields null, which makes the next add skip
        // recording.
        _currentHistoryInfo = stateId as EraseHistoryInfo;
    }

    public void StoreEraseCurrentState()
    {
        if (_currentEditStateId == null)
        {
            _currentEditStateId = ImageComposer?.CurrentLayer?.StoreCurrentEdit();
        }

        // A snapshot that already has a mask keeps that mask id, and only the erase is stored
        // again.
        if (!string.IsNullOrEmpty(_currentHistoryInfo?.MaskId))
        {
            _currentHistoryInfo = new EraseHistoryInfo(_currentHistoryInfo.MaskId, ImageComposer?.StoreErase(), _currentEditStateId);
            return;
        }

        // With no mask id yet, both the mask and the erase are stored.
        _currentHistoryInfo = new EraseHistoryInfo(ImageComposer?.StoreMask(), ImageComposer?.StoreErase(), _currentEditStateId);
    }

    private void AddOperationToUndoRedo(EraseHistoryInfo newHistoryInfo)
    {
        // An operation is pushed only when a previous snapshot exists and the new one has a mask
        // id; in every case the new snapshot becomes current.
        if (_currentHistoryInfo != null && !string.IsNullOrEmpty(newHistoryInfo.MaskId))
        {
            var undoMemento =
                new Memento<EraseHistoryInfo>(_currentHistoryInfo);

            // The new snapshot is the redo state, wrapped with this manager; the previous snapshot
            // is the undo memento.
            var eraseOperation = new LocalRevertibleOperation<EraseHistoryInfo>(
                new EraseStatefullModel(newHistoryInfo, this),
                undoMemento);

            _localOperationManager.AddOperation(eraseOperation, undoMemento);
        }
        _currentHistoryInfo = newHistoryInfo;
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
}
