/*
 * Declares recording of undoable steps as add/remove pairs or as parameter changes, plus a flag
 * telling whether a local history is running.
 */
using System;
namespace Common.Core.Interfaces {
    public interface ILocalHistoriesManager {

        bool IsLocalHistoryStarted {
            get;
        }

        void AddSetOptionalParam ( object value, object oldValue, Action<object> setParamValue );
        void AddSetParam ( double value, double oldValue, Action<double> setParamValue );
        void RecordAction ( Action adder, Action remover );
    }
}
