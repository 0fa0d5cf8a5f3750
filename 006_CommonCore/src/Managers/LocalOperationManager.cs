/*
 * Adds an opt-in local history session to OperationManager. Operations are recorded only between
 * StartLocalHistory and FinishLocalHistory. After each add, the stack is trimmed to the session
 * size and StepRecorded fires. Finishing merges the session's stack and cleans up, while Clear
 * ends the session without merging.
 */
using Common.Core.Interfaces;
using Common.Core.Models.Brush;
using Common.Core.Models.State;

namespace Common.Core.Managers;

public class LocalOperationManager : OperationManager,  ILocalOperationManager
{
    private bool _startLocalHistory;
    private int? _sizeLocalHistory;

    public bool IsLocalHistory { get; private set; }
    public bool IsStartLocalHistory => _startLocalHistory;

    public bool IsBusy { get; set; }

    public string? InitialEditStateId { get; set; }

    public event Action? StepRecorded;

    public event Action? UndoRedoExecuted;

    public LocalOperationManager(IOperationFactory factory) : base(factory)
    {
    }


    /// <summary>
    /// Outside a started session the operation is silently dropped and no event fires.
    /// </summary>
    public void AddOperation<TDTO, TManager>(IRevertibleOperation<TDTO, TManager> operation, IMemento memento)
    {
        if (_startLocalHistory)
        {
            IsLocalHistory = true;

            this.Add(operation, memento);

            // The limit given at StartLocalHistory applies after every add; it may be null.
            CheckSizeLocalHistory(_sizeLocalHistory);

            StepRecorded?.Invoke();
        }
    }

    public void StartLocalHistory(int? sizeLocalHistory = null)
    {
        // A second start during a session changes nothing, so the first size limit stays and Init
        // is not run again.
        if (!_startLocalHistory)
        {
            _sizeLocalHistory = sizeLocalHistory;
            Init();
            _startLocalHistory = true;
        }
    }

    public void FinishLocalHistory()
    {
        if (_startLocalHistory)
        {
            _startLocalHistory = false;
            IsLocalHistory = false;
            // The stack is merged before Clean runs, so the session's steps are kept rather than
            // discarded.
            MergeStack();

            Clean();
        }
    }

    public void BeginLocalHistoryWithoutSteps()
    {
        // Marks the session as holding local history even though no step was recorded; it has no
        // effect before StartLocalHistory.
        if (_startLocalHistory)
        {
            IsLocalHistory = true;
        }
    }

    public override void Clear()
    {
        _startLocalHistory = false;
        IsLocalHistory = false;
        Clean();
    }

    public override async Task RedoAsync()
    {
        await base.RedoAsync();
        // Raised only after the base redo or undo has completed.
        UndoRedoExecuted?.Invoke();
    }

    public override async Task UndoAsync(bool doClearRedoStack = false)
    {
        await base.UndoAsync(doClearRedoStack);
        UndoRedoExecuted?.Invoke();
    }
}
