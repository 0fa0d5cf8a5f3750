/*
 * Keeps a dictionary of image processings keyed by Guid, builds four of them at construction
 * (main, fit-to-screen, zoom and low) and routes queued operations and render requests to them.
 * Two further processings, clone-and-stamp and erase, are added by the Enter*Mode methods. While a
 * mode flag is set, the Enqueue* methods for main and low drop everything and zoom traffic is
 * redirected to the mode's processing. The start, finish and failure callbacks of every wired
 * processing go to the manager's handlers, which re-raise them as events. Dispose and ClearRender
 * close the manager for good through the volatile _disposed and _cleared flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using IProcessingSettings = Common.Infrastructure.Interfaces.IProcessingSettings;
using Common.Core.Operations;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using MiplWrapper;
using CopyProcessorData = MiplWrapper.CopyProcessorData;

namespace Common.Core.Processing
{

    public class ProcessingManager : IProcessingManager
    {
        #region Fields        

        /// <summary>
        /// Guards _registeredProcessings in RegisterProcessing, UnregisterProcessing,
        /// StopProcessings and OnProcessingStopped.
        /// </summary>
        private readonly object _syncLock = new object();
        private readonly IOperationIdGenerator _idGenerator;
        private readonly IProcessingSettings _processingSettings;

        /// <summary>
        /// Dictionary keys of the four built-in processings, set once in Init.
        /// </summary>
        private Guid _processingMainGuid;
        private Guid _processingFitToScreenGuid;
        private Guid _processingZoomGuid;
        private Guid _processingLowGuid;
        /// <summary>
        /// Keys of the mode processings, overwritten on each Enter*Mode call; after exit they keep
        /// their value, and lookups with them miss because the entry was removed.
        /// </summary>
        private Guid _processingCloneAndStampGuid;
        private Guid _processingEraseGuid;
        /// <summary>
        /// Every live processing by its Guid; GetProcessing returns null for a missing key, which
        /// is how the ?. calls turn into no-ops after Dispose or an Exit*Mode call.
        /// </summary>
        private Dictionary<Guid, IProcessing> _registeredProcessings;
        /// <summary>
        /// Gates AddRenderOperationZoomAsync unless the caller forces the render.
        /// </summary>
        private bool _isRenderZoom;
        /// <summary>
        /// Gates the fit-to-screen, low and zoom AddRender methods; set by StopAddRenderOperations
        /// and ClearRender.
        /// </summary>
        private bool _isNoRender;
        /// <summary>
        /// Read by every routing method; clone-and-stamp is tested before erase, so if both are set
        /// clone-and-stamp wins in the zoom paths.
        /// </summary>
        private bool _isInCloneAndStampMode;
        private bool _isInEraseMode;

        /// <summary>
        /// Volatile so handlers called on processing threads see the latest value; _disposed is set
        /// only by Dispose, _cleared only by ClearRender, and neither is ever reset.
        /// </summary>
        private volatile bool _disposed;
        private volatile bool _cleared;

        #endregion Fields

        #region Events

        /// <summary>
        /// Raised only through the image processor update callback that Init attaches to the main
        /// processing.
        /// </summary>
        public event Action ImageLoadStateChanged;

        /// <summary>
        /// Suppressed after ClearRender but not after Dispose.
        /// </summary>
        public event Action<IRenderSetting> RenderStarted;

        public event Action<IRenderResult> RenderFinished;

        /// <summary>
        /// Suppressed after Dispose by OnOperationFailed.
        /// </summary>
        public event Action<IPropagateExceptionEventArgs<IDisposable>> OperationFailed;

        /// <summary>
        /// Raised from OnProcessingStopped while _syncLock is still held, once the dictionary
        /// becomes empty.
        /// </summary>
        public event Action AllProcessingsStopped;

        #endregion Events

        #region Integration
        
        /// <summary>
        /// Builds and registers the four built-in processings before returning, so the routing
        /// methods work at once; the one OperationIdGenerator is shared by every RenderOperation
        /// this manager creates.
        /// </summary>
        public ProcessingManager(IProcessingSettings processingSettings)
        {
            _processingSettings = processingSettings.OrThrowIfNull("processingSettings");

            _idGenerator = new OperationIdGenerator();

            Init();
        }

        /// <summary>
        /// Adds the handler to one processing's own RenderFinished, next to the manager's
        /// OnRenderFinished set in Init, so it sees only that processing's results and bypasses the
        /// manager's _cleared check. Main has no case and throws; the dictionary indexer throws
        /// KeyNotFoundException when the chosen processing is not registered, for example
        /// clone-and-stamp after ExitCloneAndStampMode.
        /// </summary>
        public void SubscribeOnRenderFinished(Action<IRenderResult> renderFinished, ProcessingTypeEnum processingType)
        {
            const ProcessingTypeEnum lowProcessingPreviewType = ProcessingTypeEnum.LowRtPreview;
            const ProcessingTypeEnum zoomProcessingType = ProcessingTypeEnum.ZoomSettings;
            const ProcessingTypeEnum lowProcessingType = ProcessingTypeEnum.LowSettings;
            const ProcessingTypeEnum cloneAndStampProcessingType = ProcessingTypeEnum.CloneAndStamp;
            const ProcessingTypeEnum eraseProcessingType = ProcessingTypeEnum.Erase;
            switch (processingType)
            {
                case lowProcessingPreviewType:
                    _registeredProcessings[_processingFitToScreenGuid].RenderFinished += renderFinished;
                    break;
                case lowProcessingType:
                    _registeredProcessings[_processingLowGuid].RenderFinished += renderFinished;
                    break;
                case zoomProcessingType:
                    _registeredProcessings[_processingZoomGuid].RenderFinished += renderFinished;
                    break;
                case cloneAndStampProcessingType:
                    _registeredProcessings[_processingCloneAndStampGuid].RenderFinished += renderFinished;
                    break;
                case eraseProcessingType:
                    _registeredProcessings[_processingEraseGuid].RenderFinished += renderFinished;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("processingType", processingType, null);
            }
        }

        #endregion Integration
        
        #region IProcessingManager
        /// <summary>
        /// Sends one operation to main, fit-to-screen, low and zoom in that order. In
        /// clone-and-stamp or erase mode, main and low drop it and it reaches the mode's processing
        /// once: through zoom in clone-and-stamp mode, through fit-to-screen in erase mode.
        /// </summary>
        public void EnqueueOperationAllMain(ProcessingOperation operation)
        {
            if (_disposed || _cleared)
            {
                return;
            }

            EnqueueOperationMain(operation);
            EnqueueOperationFitToScreen(operation);
            EnqueueOperationLow(operation);
            // In erase mode the fit-to-screen call above already forwarded it to erase.
            if (_isInCloneAndStampMode || !_isInEraseMode)
            {
                EnqueueOperationZoomAsync(operation);
            }
        }

        /// <summary>
        /// The same sequence is handed unchanged to each callee, so a lazily built IEnumerable may
        /// be enumerated by every processing that takes it.
        /// </summary>
        public void EnqueueOperationsAllMain(IEnumerable<ProcessingOperation> operations)
        {
            if (_disposed || _cleared)
            {
                return;
            }

            EnqueueOperationsMain(operations);
            EnqueueOperationsFitToScreen(operations);
            EnqueueOperationsLow(operations);
            // In erase mode the fit-to-screen call above already forwarded them to erase.
            if (_isInCloneAndStampMode || !_isInEraseMode)
            {
                EnqueueOperationsZoom(operations);
            }
        }

        /// <summary>
        /// Returns nothing; tries clone-and-stamp, then erase, then zoom, and uses only the first
        /// that applies.
        /// </summary>
        public void EnqueueOperationZoomAsync(ProcessingOperation operation)
        {
            if (_disposed || _cleared)
            {
                return;
            }

            if (_isInCloneAndStampMode)
            {
                EnqueueOperationCloneAndStamp(operation);
                return;
            }

            if (_isInEraseMode)
            {
                EnqueueOperationErase(operation);
                return;
            }

            GetProcessing(_processingZoomGuid)?.EnqueueOperation(operation);
        }

        /// <summary>
        /// After Dispose or ClearRender the task already holds default(T) and the operation is
        /// never queued.
        /// </summary>
        public Task<T> EnqueueOperationZoomAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            if (_disposed || _cleared)
            {
                return Task.FromResult(default(T));
            }

            if (_isInCloneAndStampMode)
            {
                return EnqueueOperationCloneAndStampAsync(operation);
            }

            if (_isInEraseMode)
            {
                return EnqueueOperationEraseAsync(operation);
            }
            
            return GetProcessing(_processingZoomGuid)?.EnqueueOperationAsync(operation);
        }

        /// <summary>
        /// Like the single-operation overload, in clone-and-stamp or erase mode the operations go
        /// only to that mode's processing and the zoom queue never sees them.
        /// </summary>
        public void EnqueueOperationsZoom(IEnumerable<ProcessingOperation> operations)
        {
            if (_disposed || _cleared)
            {
                return;
            }

            if (_isInCloneAndStampMode)
            {
                EnqueueOperationsCloneAndStamp(operations);
                return;
            }

            if (_isInEraseMode)
            {
                EnqueueOperationsErase(operations);
                return;
            }
            
            GetProcessing(_processingZoomGuid)?.EnqueueOperations(operations);
        }

        public void EnqueueOperationMain(ProcessingOperation operation)
        {
            if (_disposed || _cleared || _isInCloneAndStampMode || _isInEraseMode)
            {
                return;
            }

            GetProcessing(_processingMainGuid)?.EnqueueOperation(operation);
        }

        /// <summary>
        /// Callers always get a task: default(T) when the manager is closed, in either mode, or
        /// when main is not registered.
        /// </summary>
        public Task<T> EnqueueOperationMainAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            if (_disposed || _cleared || _isInCloneAndStampMode || _isInEraseMode)
            {
                return Task.FromResult(default(T));
            }

            Task<T> asyncOperation = GetProcessing(_processingMainGuid)?.EnqueueOperationAsync(operation);
            return asyncOperation ?? Task.FromResult(default(T));
        }

        public void EnqueueOperationsMain(IEnumerable<ProcessingOperation> operations)
        {
            if (_disposed || _cleared || _isInCloneAndStampMode || _isInEraseMode)
            {
                return;
            }

            GetProcessing(_processingMainGuid)?.EnqueueOperations(operations);
        }

        public void EnqueueOperationFitToScreen(ProcessingOperation operation)
        {
            if (_disposed || _cleared)
            {
                return;
            }

            // Fit-to-screen takes nothing in clone-and-stamp mode; EnqueueOperationAllMain feeds
            // clone-and-stamp through the zoom path instead.
            if (_isInCloneAndStampMode)
            {
                return;
            }

            // There is no return here, so in erase mode the operation is queued on erase and then
            // on fit-to-screen as well.
            if (_isInEraseMode)
            {
                EnqueueOperationErase(operation);
            }

            GetProcessing(_processingFitToScreenGuid)?.EnqueueOperation(operation);
        }

        public Task<T> EnqueueOperationFitToScreenAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            if (_disposed || _cleared)
            {
                return Task.FromResult(default(T));
            }

            if (_isInCloneAndStampMode)
            {
                return Task.FromResult(default(T));
            }

            // Unlike the void overload, erase mode hands back erase's task and fit-to-screen never
            // sees the operation.
            if (_isInEraseMode)
            {
                return EnqueueOperationEraseAsync(operation);
            }
            
            Task<T> asyncOperation = GetProcessing(_processingFitToScreenGuid)?.EnqueueOperationAsync(operation);
            return asyncOperation ?? Task.FromResult(default(T));
        }

        public void EnqueueOperationsFitToScreen(IEnumerable<ProcessingOperation> operations)
        {
            if (_disposed || _cleared)
            {
                return;
            }

            if (_isInCloneAndStampMode)
            {
                return;
            }

            // As in the single-operation overload, erase mode queues the batch on both erase and
            // fit-to-screen.
            if (_isInEraseMode)
            {
                EnqueueOperationsErase(operations);
            }

            GetProcessing(_processingFitToScreenGuid)?.EnqueueOperations(operations);
        }

        public void EnqueueOperationLow(ProcessingOperation operation)
        {
            if (_disposed || _cleared || _isInCloneAndStampMode || _isInEraseMode)
            {
                return;
            }

            GetProcessing(_processingLowGuid)?.EnqueueOperation(operation);
        }

        public Task<T> EnqueueOperationLowAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            if (_disposed || _cleared || _isInCloneAndStampMode || _isInEraseMode)
            {
                return Task.FromResult(default(T));
            }

            Task<T> asyncOperation = GetProcessing(_processingLowGuid)?.EnqueueOperationAsync(operation);
            return asyncOperation ?? Task.FromResult(default(T));
        }

        public void EnqueueOperationsLow(IEnumerable<ProcessingOperation> operations)
        {
            if (_disposed || _cleared || _isInCloneAndStampMode || _isInEraseMode)
            {
                return;
            }

            GetProcessing(_processingLowGuid)?.EnqueueOperations(operations);
        }
       
        /// <summary>
        /// No closed or mode check here; the call depends on GetProcessing, which finds nothing
        /// after ExitCloneAndStampMode or Dispose, so the operation is then dropped silently.
        /// </summary>
        public void EnqueueOperationCloneAndStamp(ProcessingOperation operation)
        {
            GetProcessing(_processingCloneAndStampGuid)?.EnqueueOperation(operation);
        }

        /// <summary>
        /// Returns default(T) rather than null when clone-and-stamp is not registered.
        /// </summary>
        public Task<T> EnqueueOperationCloneAndStampAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            Task<T> result = GetProcessing(_processingCloneAndStampGuid)?.EnqueueOperationAsync(operation);
            return result ?? Task.FromResult(default(T));
        }

        public void EnqueueOperationsCloneAndStamp(IEnumerable<ProcessingOperation> operations)
        {
            GetProcessing(_processingCloneAndStampGuid)?.EnqueueOperations(operations);
        }

        /// <summary>
        /// Depends on GetProcessing the same way as the clone-and-stamp methods, so after
        /// ExitEraseMode or Dispose the operation is dropped.
        /// </summary>
        public void EnqueueOperationErase(ProcessingOperation operation)
        {
            GetProcessing(_processingEraseGuid)?.EnqueueOperation(operation);
        }

        public Task<T> EnqueueOperationEraseAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            Task<T> result = GetProcessing(_processingEraseGuid)?.EnqueueOperationAsync(operation);
            return result ?? Task.FromResult(default(T));
        }

        public void EnqueueOperationsErase(IEnumerable<ProcessingOperation> operations)
        {
            GetProcessing(_processingEraseGuid)?.EnqueueOperations(operations);
        }

        /// <summary>
        /// Init leaves this gate closed, so zoom renders return null until it is called with true
        /// or a render is forced.
        /// </summary>
        public void IsRenderZoom(bool isRenderZoom)
        {
            _isRenderZoom = isRenderZoom;
        }

        /// <summary>
        /// The flag is set even when the argument is null. A non-null processing is added straight
        /// to the dictionary rather than through RegisterProcessing, so there is no lock and no
        /// closed check, and its ProcessingStopped is wired by hand. Dictionary.Add throws
        /// ArgumentException if the Guid is already present, for example on a second enter without
        /// an exit.
        /// </summary>
        public void EnterCloneAndStampMode(IProcessing cloneAndStampProcessing)
        {
            _isInCloneAndStampMode = true;

            if (cloneAndStampProcessing != null)
            {
                _registeredProcessings.Add(cloneAndStampProcessing.Guid, cloneAndStampProcessing);
                _processingCloneAndStampGuid = cloneAndStampProcessing.Guid;
                cloneAndStampProcessing.RenderStarted = OnRenderStarted;
                cloneAndStampProcessing.RenderFinished = OnRenderFinished;
                cloneAndStampProcessing.ProcessingStopped = OnProcessingStopped;
                cloneAndStampProcessing.OperationFailed = OnOperationFailed;
            }
        }

        /// <summary>
        /// The flag is cleared first so traffic goes back to the built-in processings, then the
        /// processing is stopped and removed; if it is not registered, UnregisterProcessing gets
        /// null and does nothing.
        /// </summary>
        public void ExitCloneAndStampMode()
        {
            _isInCloneAndStampMode = false;
            UnregisterProcessing(GetProcessing(_processingCloneAndStampGuid));
        }

        /// <summary>
        /// Affects only the current zoom processing; nothing happens when it is missing.
        /// </summary>
        public void SetRenderMaskZoom(uint idLayout, bool isRenderMask)
        {
            GetProcessing(_processingZoomGuid)?.SetRenderMask(idLayout, isRenderMask);
        }

        public void SetRenderMaskErase(uint idLayout, bool isRenderMask)
        {
            GetProcessing(_processingEraseGuid)?.SetRenderMask(idLayout, isRenderMask);
        }

        #endregion IProcessingManager

        #region IConvertProcessing
        public void StopAddRenderOperations()
        {
            _isNoRender = true;
        }
        
        public void StartAddRenderOperations()
        {
            _isNoRender = false;
        }

        /// <summary>
        /// The flag is ORed into the caller's own RenderSetting, so that object keeps
        /// RenderHistogram if it is reused; fit-to-screen renders are not redirected in either
        /// mode.
        /// </summary>
        public Task<IRenderResult> AddRenderOperationFitToScreenAsync(RenderSetting renderSetting)
        {
            if (_isNoRender)
            {
                return Task.FromResult<IRenderResult>(null);
            }
            // Only fit-to-screen results carry the histogram the render manager shows.
            renderSetting.ProcessingRender |= ProcessingRenderEnum.RenderHistogram;
            RenderOperation operation = GetRenderOperation(renderSetting);
            return GetProcessing(_processingFitToScreenGuid)?.EnqueueOperationAsync(operation) ??
                   Task.FromResult<IRenderResult>(null);
        }

        public Task<IRenderResult> AddRenderOperationLowAsync(RenderSetting renderSetting)
        {
            if (_isNoRender)
            {
                return Task.FromResult<IRenderResult>(null);
            }
            RenderOperation operation = GetRenderOperation(renderSetting);
            return GetProcessing(_processingLowGuid)?.EnqueueOperationAsync(operation) ??
                   Task.FromResult<IRenderResult>(null);
        }

        /// <summary>
        /// Checks run in order: render stop, zoom gate, mode routing. Example: with _isRenderZoom
        /// false and isForceRender false the result is null even in erase mode, while with
        /// isForceRender true in erase mode the request goes to AddRenderOperationEraseAsync.
        /// </summary>
        public Task<IRenderResult> AddRenderOperationZoomAsync(RenderSetting renderSetting, bool isForceRender = false)
        {
            if (_isNoRender)
            {
                return Task.FromResult<IRenderResult>(null);
            }
            if (!isForceRender && !_isRenderZoom)
            {
                return Task.FromResult<IRenderResult>(null);
            }
            if (_isInCloneAndStampMode)
            {
                return AddRenderOperationCloneAndStampAsync(renderSetting);
            }

            if (_isInEraseMode)
            {
                return AddRenderOperationEraseAsync(renderSetting);
            }

            RenderOperation operation = GetRenderOperation(renderSetting);
            return GetProcessing(_processingZoomGuid)?.EnqueueOperationAsync(operation) ??
                   Task.FromResult<IRenderResult>(null);
        }

        /// <summary>
        /// Outside clone-and-stamp mode the result is null; _isNoRender is not checked here and
        /// applies only when the call comes through the zoom method.
        /// </summary>
        public Task<IRenderResult> AddRenderOperationCloneAndStampAsync(RenderSetting renderSetting)
        {
            if (!_isInCloneAndStampMode)
            {
                return Task.FromResult<IRenderResult>(null);
            }

            var operation = GetRenderOperation(renderSetting);
            return GetProcessing(_processingCloneAndStampGuid)?.EnqueueOperationAsync(operation);
        }

        public Task<IRenderResult> AddRenderOperationEraseAsync(RenderSetting renderSetting)
        {
            if (!_isInEraseMode)
            {
                return Task.FromResult<IRenderResult>(null);
            }

            RenderOperation operation = GetRenderOperation(renderSetting);
            return GetProcessing(_processingEraseGuid)?.EnqueueOperationAsync(operation) ??
                   Task.FromResult<IRenderResult>(null);
        }

        /// <summary>
        /// Works on any processing the caller passes, registered or not, and skips every gate and
        /// mode flag; a null processing yields a null result.
        /// </summary>
        public Task<IRenderResult> AddRenderOperationCopyProcessingAsync(IProcessing processing, RenderSetting renderSetting)
        {
            RenderOperation operation = GetRenderOperation(renderSetting);
            Task<IRenderResult> processingTask = processing?.EnqueueOperationAsync(operation);
            return processingTask ?? Task.FromResult<IRenderResult>(null);
        }

        #endregion IConvertProcessing

        #region IDisposable
        /// <summary>
        /// Clearing the dictionary makes every later GetProcessing lookup return null, so even the
        /// unguarded clone-and-stamp and erase enqueue methods become no-ops; a second call returns
        /// at once.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _isInCloneAndStampMode = false;
            _isInEraseMode = false;
            _registeredProcessings.Clear();
        } 
        
        /// <summary>
        /// Init calls this for the main processing alone, so ImageLoadStateChanged follows only
        /// main's image processor.
        /// </summary>
        private void SetImageProcessorUpdateCallback(IProcessingExtended processing)
        {
            processing?.SetMiplImageProcessorUpdateCallback(OnImageLoadStateChanged);
        }

        #endregion IDisposable

        #region Private

        /// <summary>
        /// Creates main, fit-to-screen (LowRtPreview), zoom and low in that order, wiring each to
        /// the manager's handlers before RegisterProcessing adds it and hooks its stop callback.
        /// The dictionary must exist before the first RegisterProcessing call; _disposed and
        /// _cleared are still false, so none of the four is skipped.
        /// </summary>
        private void Init()
        {
            _registeredProcessings = new Dictionary<Guid, IProcessing>();

            var processingMain = new Processing(ProcessingTypeEnum.Main, _processingSettings)
            {
                RenderStarted = OnRenderStarted,
                RenderFinished = OnRenderFinished,
                OperationFailed = OnOperationFailed
            };

            _processingMainGuid = processingMain.Guid;
            RegisterProcessing(processingMain);
            SetImageProcessorUpdateCallback(processingMain);

            var processingFitToScreen = new Processing(ProcessingTypeEnum.LowRtPreview, _processingSettings)
            {
                RenderStarted = OnRenderStarted,
                RenderFinished = OnRenderFinished,
                OperationFailed = OnOperationFailed
            };
            _processingFitToScreenGuid = processingFitToScreen.Guid;
            RegisterProcessing(processingFitToScreen);
            var processingZoom = new Processing(ProcessingTypeEnum.ZoomSettings, _processingSettings)
            {
                RenderStarted = OnRenderStarted,
                RenderFinished = OnRenderFinished,
                OperationFailed = OnOperationFailed
            };
            _processingZoomGuid = processingZoom.Guid;
            RegisterProcessing(processingZoom);
            var processingLow = new Processing(ProcessingTypeEnum.LowSettings, _processingSettings)
            {
                RenderStarted = OnRenderStarted,
                RenderFinished = OnRenderFinished,
                OperationFailed = OnOperationFailed
            };
            _processingLowGuid = processingLow.Guid;
            RegisterProcessing(processingLow);

            _isRenderZoom = false;
            _isNoRender = false;
        }

        /// <summary>
        /// One-way, because nothing in the class resets _cleared. From here on, RegisterProcessing
        /// and most Enqueue* methods do nothing, and RenderStarted and RenderFinished stay silent.
        /// StartAddRenderOperations can clear _isNoRender again, after which render requests are
        /// queued but raise no start or finish events.
        /// </summary>
        public void ClearRender()
        {
            if (_cleared)
            {
                return;
            }

            _isNoRender = true;
            _cleared = true;
        }

        /// <summary>
        /// eraseProcessing must not be null, since its Guid is read first. The flag is set last, so
        /// routing switches to erase only after RegisterProcessing has been called.
        /// </summary>
        public void EnterEraseMode(IProcessing eraseProcessing)
        {
            _processingEraseGuid = eraseProcessing.Guid;
            eraseProcessing.RenderStarted = OnRenderStarted;
            eraseProcessing.RenderFinished = OnRenderFinished;
            eraseProcessing.OperationFailed = OnOperationFailed;
            RegisterProcessing(eraseProcessing);

            _isInEraseMode = true;
        }

        /// <summary>
        /// Same order as ExitCloneAndStampMode: the flag first, then stop and removal.
        /// </summary>
        public void ExitEraseMode()
        {
            _isInEraseMode = false;
            UnregisterProcessing(GetProcessing(_processingEraseGuid));
        }

        /// <summary>
        /// Removes and disposes the reporting processing under the lock. Example: if the four
        /// built-in processings each report after StopProcessings, the fourth report leaves Count
        /// at 0 and AllProcessingsStopped fires while this thread still holds _syncLock.
        /// </summary>
        private void OnProcessingStopped(IProcessing processing)
        {
            
            lock (_syncLock)
            {
                _registeredProcessings.Remove(processing.Guid);
                processing.Dispose();
                if (CheckAllProcessingsAreStopped())
                {
                    AllProcessingsStopped?.Invoke();
                }
            }
        }

        private bool CheckAllProcessingsAreStopped()
        {
            return _registeredProcessings.Count == 0;
        }

        private RenderOperation GetRenderOperation(RenderSetting renderSetting)
        {
            RenderOperation operation = new RenderOperation(_idGenerator, renderSetting);

            return operation;
        }
        #endregion Private

        private void OnOperationFailed(IPropagateExceptionEventArgs<IDisposable> args)
        {
            if (_disposed)
            {
                return;
            }

            OperationFailed?.Invoke(args);
        }

        private void OnImageLoadStateChanged()
        {
            ImageLoadStateChanged?.Invoke();
        }

        #region IProcessingManagerBase

        /// <summary>
        /// Iterates over a copy of the values because OnProcessingStopped removes entries from the
        /// same dictionary; C# locks are reentrant, so a stop reported on this thread would
        /// otherwise break the enumeration.
        /// </summary>
        public void StopProcessings()
        {
            lock (_syncLock)
            {
                foreach (IProcessing processing in _registeredProcessings.Values.ToList())
                {
                    processing.StopProcessing();
                }
            }
        }

        /// <summary>
        /// After Dispose or ClearRender any processing, even null, is ignored silently; otherwise a
        /// duplicate Guid makes Dictionary.Add throw ArgumentException. Setting ProcessingStopped
        /// here is what lets OnProcessingStopped remove and dispose the processing later.
        /// </summary>
        public void RegisterProcessing(IProcessing processing)
        {
            lock (_syncLock)
            {
                if (_disposed || _cleared)
                {
                    return;
                }

                if (processing == null)
                {
                    throw new ArgumentNullException("processing");
                }
                _registeredProcessings.Add(processing.Guid, processing);
                processing.ProcessingStopped = OnProcessingStopped;
            }
        }

        /// <summary>
        /// Stops before removing; Remove on a key that is already gone just returns false.
        /// </summary>
        public void UnregisterProcessing(IProcessing processing)
        {
            lock (_syncLock)
            {
                if (processing == null)
                {
                    return;
                }

                processing.StopProcessing();
                _registeredProcessings.Remove(processing.Guid);
            }
        }

        /// <summary>
        /// The new processing wraps a copy of the image processor, is not registered and has no
        /// handlers wired, so the caller owns it and its events never reach this manager.
        /// </summary>
        public IProcessing CloneProcessingForAnotherProcessor(IProcessingExtended processing, IProcessingSettings settings)
        {
            processing.VerifyNotNull("processing");
            settings.VerifyNotNull("settings");
            return new Processing(processing.CopyMiplImageProcessor(), ProcessingTypeEnum.SizeInputsRecalculation, settings);
        }

        public CopyProcessorData CloneProcessingForLookProcessor(IProcessingExtended processing, System.Drawing.Size looksPreviewsFitSize, IProcessingSettings settings)
        {
            processing.VerifyNotNull("processing");
            settings.VerifyNotNull("settings");
            return processing.GetLooksProcessor(looksPreviewsFitSize);
        }

        /// <summary>
        /// Unlike the clone methods, the copy is registered, so StopProcessings reaches it and it
        /// counts toward AllProcessingsStopped; its render and failure callbacks are not wired to
        /// this manager.
        /// </summary>
        public IProcessing CreateCopyProcessing(IProcessingExtended processing, ProcessingTypeEnum type, IProcessingSettings settings)
        {
            processing.VerifyNotNull("processing");
            settings.VerifyNotNull("settings");

            var copyProcessing = new Processing(processing.CopyMiplImageProcessor(), type, settings);
            RegisterProcessing(copyProcessing);

            return copyProcessing;
        }

        /// <summary>
        /// Returns null for a missing key; callers use this through ?. instead of checking mode or
        /// registration.
        /// </summary>
        private IProcessing GetProcessing(Guid processingGuid)
        {
            IProcessing processing;
            _registeredProcessings.TryGetValue(processingGuid, out processing);
            return processing;
        }

        /// <summary>
        /// Every processing wired by this manager reports here; events stop after ClearRender.
        /// </summary>
        public void OnRenderStarted(IRenderSetting renderSetting)
        {
            if (_cleared)
            {
                return;
            }
            RenderStarted?.Invoke(renderSetting);
        }

        public void OnRenderFinished(IRenderResult renderResult)
        {
            if (_cleared)
            {
                return;
            }
            RenderFinished?.Invoke(renderResult);
        }

        #endregion  IProcessingManagerBase
    }

}
