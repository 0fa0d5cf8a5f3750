/*
 * Undo/redo state holder for a single untyped parameter. SetStateAsync stores the memento's value,
 * passes it to the change callback if one was given, and returns a memento of the previous value
 * without touching the composer. MergeState does not use its argument and records a restore of the
 * edit state id given at construction.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.State;
using Common.Infrastructure.ImageProcessing.Composer;
using System;
using System.Threading.Tasks;

namespace Sydalin.DAM.Core.Models
{
    public class OptionalParamStatefullModel : IStatefullObject<object>
    {
        private readonly IImageComposer _composer;

        private object _currentInfo;
        private string _editStateId;
        private Action<object> _paramChanged;

        public OptionalParamStatefullModel(object currentInfo, ILocalHistoryManager localHistoryManager, string editStateId, Action<object> paramChanged)
        {
            _composer = localHistoryManager?.ImageComposer;

            _currentInfo = currentInfo;
            _editStateId = editStateId;
            _paramChanged = paramChanged;
        }

        public Task<IMemento<object>> SetStateAsync(IMemento<object> stateInfo)
        {
            var oldState = _currentInfo;
            _currentInfo = stateInfo.GetData();

            // A null callback is skipped, so the value is stored without being applied.
            _paramChanged?.Invoke(_currentInfo);

            return Task.FromResult<IMemento<object>>(new Memento<object>(oldState));
        }

        public void MergeState(IMemento<object> memento)
        {
            _composer?.RecordRestoreEdit(_editStateId);
        }
    }
}
