namespace Common.Core.Managers
{
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Common.Core.Interfaces;
    using Unity;

    /// <summary>
    /// class for resolve operation with state
    /// </summary>
    /// <seealso cref="IOperationManager" />
    /// <seealso cref="IOperationFactory" />
    public class OperationManager : IOperationManager, IOperationFactory
    {
        /// <summary>
        /// The semaphore
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private static SemaphoreSlim _semaphore;

        /// <summary>
        /// The factory
        /// </summary>
        private readonly IOperationFactory _factory;

        /// <summary>
        /// The undo stack
        /// </summary>
        #region Properties

        private ConcurrentStack<IRevertibleOperationResult> _undoStack;

        /// <summary>
        /// The redo op stack
        /// </summary>
        private ConcurrentStack<IRevertibleOperationResult> _redoStack;

        /// <summary>
        /// The temporary undo op stack
        /// </summary>
        private ConcurrentStack<IRevertibleOperationResult> _globalUndoStack;
        #endregion Properties

        /// <inheritdoc />
        public event System.Action<(System.Action Execute, System.Action Unexecute)> StepAdded;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OperationManager"/> class.
        /// </summary>
        /// <param name="factory">The factory.</param>
        [InjectionConstructor]
        public OperationManager(IOperationFactory factory)
        {
            _factory = factory;
            _undoStack = new ConcurrentStack<IRevertibleOperationResult>();
            _redoStack = new ConcurrentStack<IRevertibleOperationResult>();
            // The semaphore is static, so every OperationManager instance shares it, and each
            // constructor call replaces it for all of them.
            _semaphore = new SemaphoreSlim(1, 1);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Adds the operation and memento to the undo stack
        /// </summary>
        /// <typeparam name="D"></typeparam>
        /// <typeparam name="M"></typeparam>
        /// <param name="operation">The operation.</param>
        /// <param name="memento">The memento.</param>
        public void Add<D, M>(IRevertibleOperation<D, M> operation, IMemento memento)
        {
            // Records an edit that has already been applied, using the given memento as the state
            // to restore. The redo stack is left as it is.
            _undoStack.Push(new Models.State.RevertibleOperationResult(operation, memento));
            StepAdded?.Invoke((Redo, () => Undo()));
        }

        /// <summary>
        /// Executes the operation. The operation result will be added to the undo stack
        /// </summary>
        /// <typeparam name="D"></typeparam>
        /// <typeparam name="M"></typeparam>
        /// <param name="operation">The operation.</param>
        /// <returns></returns>
        public async Task ExecuteAsync<D, M>(IRevertibleOperation<D, M> operation)
        {
            // The result of the executed operation is what gets pushed, so the undo stack holds
            // whatever that call returns, not the operation itself.
            var newOperation = await operation.ExecuteAsync()
                .ConfigureAwait(false);
            _undoStack.Push(newOperation);
            StepAdded?.Invoke((Redo, () => Undo()));
        }


        /// <summary>
        /// Determines if there is operation which can currently be undone
        /// </summary>
        /// <returns></returns>
        public bool CanUndo()
        {
            return _undoStack.TryPeek(out var _);
        }

        /// <summary>
        /// Determines if there is operation which can currently be redone
        /// </summary>
        /// <returns></returns>
        public bool CanRedo()
        {
            return _redoStack.TryPeek(out var _);
        }

        /// <summary>
        /// Performs the redo.
        /// </summary>
        public void Redo()
        {
            _ = RedoAsync();
        }

        /// <summary>
        /// Redo runs the top redo entry and pushes its result onto the undo stack.
        /// </summary>
        public virtual async Task RedoAsync()
        {
            await ChangeState(_redoStack, _undoStack).ConfigureAwait(true);
        }

        /// <summary>
        /// Performs the undo.
        /// </summary>
        /// <param name="doClearRedoStack">If True - Clear the redo stack.</param>
        public void Undo(bool doClearRedoStack = false)
        {
            _ = UndoAsync(doClearRedoStack);
        }

        /// <summary>
        /// Performs the undo; the redo stack is cleared only after the undone entry is pushed.
        /// </summary>
        /// <param name="doClearRedoStack">If True - Clear the redo stack.</param>
        public virtual async Task UndoAsync(bool doClearRedoStack = false)
        {
            await ChangeState(_undoStack, _redoStack).ConfigureAwait(true);

            if (doClearRedoStack)
            {
                _redoStack.Clear();
            }
        }

        /// <summary>
        /// Clears undo and redo stacks.
        /// </summary>
        public virtual void Clear()
        {
            Clean();
        }

        /// <summary>
        /// Empties the undo and redo stacks.
        /// </summary>
        protected void Clean()
        {
            using (_semaphore.UseWait())
            {
                _undoStack.Clear();
                _redoStack.Clear();
            }
        }

        /// <summary>
        /// Remove all operation connected with target object from undo and redo stacks
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj">The object.</param>
        public void Remove<T>(T obj) where T : IStatefullObject
        {
            using (_semaphore.UseWait())
            {
                // ConcurrentStack enumerates from top to bottom, and PushRange puts the last array
                // element on top. Reversing first keeps the survivors in their original order. For
                // example, a stack of A, B, C with C on top enumerates C, B, A, reverses to A, B,
                // C, and pushes back with C on top.
                var undoNew = _undoStack.Where(x => !x.Operation.GetTarget().Equals(obj)).Reverse().ToArray();
                var redoNew = _redoStack.Where(x => !x.Operation.GetTarget().Equals(obj)).Reverse().ToArray();
                _undoStack.Clear();
                _redoStack.Clear();
                // PushRange on an empty array throws ArgumentException, so it is skipped when
                // nothing is left.
                if (undoNew.Any())
                {
                    _undoStack.PushRange(undoNew);
                }
                if (redoNew.Any())
                {
                    _redoStack.PushRange(redoNew);
                }
            }
        }

        /// <summary>
        /// Changes the state.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        private async Task ChangeState(ConcurrentStack<IRevertibleOperationResult> source, ConcurrentStack<IRevertibleOperationResult> target)
        {
            // Only one undo, redo, Clear or Remove runs at a time.
            using (await _semaphore.UseWaitAsync(CancellationToken.None))
            {
                var succeeded = false;
                IRevertibleOperationResult top = null;
                try
                {
                    // The entry is peeked, not popped, so a cancelled execution leaves it on the
                    // source stack and it can be tried again.
                    if (source.TryPeek(out top))
                    {
                        // The stored memento is restored into the operation before it runs, and
                        // running it applies that state. The result it returns is the inverse
                        // entry for the opposite stack.
                        top.Operation.SetState(top.State);
                        var result = await top.Operation.ExecuteAsync()
                            .ConfigureAwait(true);

                        target.Push(result);
                        succeeded = true;
                    }
                }
                catch (System.OperationCanceledException)
                {

                }

                if (succeeded)
                {
                    // The entry is removed only after its result is on the target stack, so a
                    // cancelled step changes neither stack. Steps added while it ran stay on top,
                    // in their order.
                    var rest = source.Where(x => x != top).Reverse().ToArray();
                    source.Clear();
                    if (rest.Any())
                    {
                        source.PushRange(rest);
                    }
                }
            }
        }


        /// <summary>
        /// Create new operation of specified type
        /// </summary>
        /// <typeparam name="TDTO"></typeparam>
        /// <typeparam name="TOperation"></typeparam>
        /// <typeparam name="TManager"></typeparam>
        /// <param name="target">The target.</param>
        /// <param name="state">The state.</param>
        /// <param name="manager">The manager.</param>
        /// <returns></returns>
        public IRevertibleOperation<TDTO, TManager> CreateOperation<TOperation, TDTO, TManager>(IStatefullObject<TDTO> target, IMemento<TDTO> state, TManager manager)
            where TOperation : IRevertibleOperation<TDTO, TManager>, new()
        {
            return _factory.CreateOperation<TOperation, TDTO, TManager>(target, state, manager);
        }

        /// <summary>
        /// Starts the local history.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public void StartLocalHistory()
        {
            // The current undo stack is set aside, and fresh stacks collect the edits made in the
            // local session. StartLocalHistory must be followed by FinishLocalHistory before it is
            // called again, or the saved stack is overwritten.
            _globalUndoStack = _undoStack;

            _redoStack = new ConcurrentStack<IRevertibleOperationResult>();
            _undoStack = new ConcurrentStack<IRevertibleOperationResult>();
        }

        /// <summary>
        /// Finishes the local history.
        /// </summary>
        /// <param name="mergeLocal">if set to <c>true</c> [merge local].</param>
        public void FinishLocalHistory(bool mergeLocal)
        {
            if (mergeLocal)
            {
                if (_undoStack.Any())
                {
                    // ToArray lists the entries from top to bottom. Reversing them lets PushRange
                    // put the newest local edit back on top of the global stack.
                    var arr = _undoStack.ToArray();

                    System.Array.Reverse(arr);

                    _globalUndoStack.PushRange(arr);
                }
            }

            // The local redo entries are dropped whether or not the local edits were merged.
            _undoStack = _globalUndoStack;
            _redoStack.Clear();
        }

        /// <summary>
        /// Sets the current steps aside and starts fresh stacks.
        /// </summary>
        protected void Init()
        {
            StartLocalHistory();
        }

        /// <summary>
        /// Puts the steps recorded since Init on top of the ones set aside.
        /// </summary>
        protected void MergeStack()
        {
            FinishLocalHistory(true);
        }

        /// <summary>
        /// Keeps only the newest steps when a size is given.
        /// </summary>
        protected void CheckSizeLocalHistory(int? size)
        {
            if (size == null || _undoStack.Count <= size.Value)
            {
                return;
            }

            var kept = _undoStack.Take(size.Value).Reverse().ToArray();
            _undoStack.Clear();
            if (kept.Any())
            {
                _undoStack.PushRange(kept);
            }
        }
        #endregion Methods
    }
}
