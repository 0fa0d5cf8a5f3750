/*
 * Undo/redo state holder for a single double parameter. SetStateAsync stores the memento's value,
 * passes it to the change callback if one exists, and returns a memento of the previous value for
 * the reverse step. MergeState does not use its argument and records a restore of the edit state
 * id given at construction.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.State;
using Common.Infrastructure.ImageProcessing.Composer;
using System;
using System.Threading.Tasks;

namespace Sydalin.DAM.Core.Models
{
    public class ParamStatefullModel : IStatefullObject<double>
    {
        private readonly IImageComposer _composer;

        private double _currentInfo;
        private string _editStateId;
        private Action<double> _paramChanged;

        public ParamStatefullModel(double currentInfo, ILocalHistoryManager localHistoryManager, string editStateId, Action<double> paramChanged)
        {
            _composer = localHistoryManager?.ImageComposer;

            _currentInfo = currentInfo;
            _editStateId = editStateId;
            _paramChanged = paramChanged;
        }

        public Task<IMemento<double>> SetStateAsync(IMemento<double> stateInfo)
        {
            // Because double is a value type, the returned memento holds the old number itself:
            // swapping 0.5 for 0.8 returns a memento of 0.5.
            var oldState = _currentInfo;
            _currentInfo = stateInfo.GetData();

            _paramChanged?.Invoke(_currentInfo);

            return Task.FromResult<IMemento<double>>(new Memento<double>(oldState));
        }

        public void MergeState(IMemento<double> memento)
        {
            _composer?.RecordRestoreEdit(_editStateId);
        }
    }
}
