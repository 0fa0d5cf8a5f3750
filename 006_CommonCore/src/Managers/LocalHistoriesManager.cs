/*
 * Routes undoable steps to whichever of four tool-specific local histories is active: gradient,
 * luminosity, brush or crop. IsLocalHistoryStarted is true when any one of them has started. Each
 * recording method checks them in the fixed order gradient, luminosity, brush, crop, and hands the
 * step to the first one that has started. If none has started, the step is dropped and is neither
 * recorded nor executed. Parameter changes become two closures, one setting the new value and one
 * the old. The brush history is the exception: it receives the raw values and the setter.
 */
using Common.Core.Interfaces;
using System;
namespace Common.Core.Managers {
    public class LocalHistoriesManager : ILocalHistoriesManager {
        private readonly CropHistoryManager _cropHistoryManager;
        private readonly LuminosityHistoryManager _liminosityHistoryManager;
        private readonly GradientHistoryManager _gradientHistoryManager;
        private readonly IBrushHistoryManager _brushHistoryManager;

        public bool IsLocalHistoryStarted =>
            _brushHistoryManager.IsStartLocalHistory ||
            _cropHistoryManager.IsLocalHistoryStarted ||
            _liminosityHistoryManager.IsLocalHistoryStarted ||
            _gradientHistoryManager.IsLocalHistoryStarted;

        public LocalHistoriesManager ( IBrushHistoryManager brushHistoryManager, CropHistoryManager cropHistoryManager, LuminosityHistoryManager liminosityHistoryManager, GradientHistoryManager gradientHistoryManager ) {
            _cropHistoryManager = cropHistoryManager;
            _liminosityHistoryManager = liminosityHistoryManager;
            _brushHistoryManager = brushHistoryManager;
            _gradientHistoryManager = gradientHistoryManager;
        }

        /// <summary>
        /// Example: with both the luminosity and crop histories started, only luminosity gets the
        /// pair, because the check order decides which one wins when several are active.
        /// </summary>
        public void RecordAction ( Action adder, Action remover ) {
            if( _gradientHistoryManager.IsLocalHistoryStarted ) {
                _gradientHistoryManager.RecordAction(adder, remover);
                return;
            }
            if( _liminosityHistoryManager.IsLocalHistoryStarted ) {
                _liminosityHistoryManager.RecordAction(adder, remover);
                return;
            } else if( _brushHistoryManager.IsStartLocalHistory ) {
                _brushHistoryManager.AddAction(adder, remover);
                return;
            } else if( _cropHistoryManager.IsLocalHistoryStarted ) {
                // Crop receives the pair through RecordActionWithoutExecute, a different entry
                // point from the one the gradient and luminosity histories use.
                _cropHistoryManager.RecordActionWithoutExecute(adder, remover);
            }
        }

        public void AddSetParam ( double value, double oldValue, Action<double> setParamValue ) {
            if( _gradientHistoryManager.IsLocalHistoryStarted ) {
                // The lambdas capture value and oldValue, so redo and undo replay exactly these
                // numbers. For example, value 0.8 and oldValue 0.5 give a redo that sets 0.8 and
                // an undo that sets 0.5.
                _gradientHistoryManager.RecordAction(() => setParamValue(value), () => setParamValue(oldValue));
                return;
            }
            if( _liminosityHistoryManager.IsLocalHistoryStarted ) {
                _liminosityHistoryManager.RecordAction(() => setParamValue(value), () => setParamValue(oldValue));
                return;
            } else if( _brushHistoryManager.IsStartLocalHistory ) {
                _brushHistoryManager.AddSetParam(value, oldValue, setParamValue);
                return;
            } else if( _cropHistoryManager.IsLocalHistoryStarted ) {
                _cropHistoryManager.RecordActionWithoutExecute(() => setParamValue(value), () => setParamValue(oldValue));
            }
        }

        /// <summary>
        /// Same routing and closure building as AddSetParam, but for values of any type.
        /// </summary>
        public void AddSetOptionalParam ( object value, object oldValue, Action<object> setParamValue ) {
            if( _gradientHistoryManager.IsLocalHistoryStarted ) {
                _gradientHistoryManager.RecordAction(() => setParamValue(value), () => setParamValue(oldValue));
                return;
            }
            if( _liminosityHistoryManager.IsLocalHistoryStarted ) {
                _liminosityHistoryManager.RecordAction(() => setParamValue(value), () => setParamValue(oldValue));
                return;
            } else if( _brushHistoryManager.IsStartLocalHistory ) {
                _brushHistoryManager.AddSetOptionalParam(value, oldValue, setParamValue);
                return;
            } else if( _cropHistoryManager.IsLocalHistoryStarted ) {
                _cropHistoryManager.RecordActionWithoutExecute(() => setParamValue(value), () => setParamValue(oldValue));
            }
        }
    }
}
