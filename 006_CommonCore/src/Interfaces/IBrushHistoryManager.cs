using System;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Brush history manager.
    /// </summary>
    public interface IBrushHistoryManager : ILocalHistoryManager
    {
        /// <summary>
        /// Rise on select step.
        /// </summary>
        event System.Action ImageHistoryStepChanging;

        /// <summary>
        /// Event occurs on selected step change.
        /// </summary>
        event System.Action ImageHistoryStepChanged;

        /// <summary>
        /// Local history launched.
        /// </summary>
        bool IsStartLocalHistory
        { get; }

        /// <summary>
        /// Start local history.
        /// </summary>
        void StartLocalHistory();

        /// <summary>
        /// Finish local history.
        /// </summary>
        void FinishLocalHistory();

        /// <summary>
        /// Add operation.
        /// </summary>
        /// <param name="maskingType">Masking type.</param>
        void AddOperation(MaskingType maskingType);

        /// <summary>
        /// Add operation.
        /// </summary>
        /// <param name="maskingType">Masking type.</param>
        /// <param name="data">Data.</param>
        void AddOperation(MaskingType maskingType, object data);

        /// <summary>
        /// Add masking object.
        /// </summary>
        /// <param name="maskingType">Masking type.</param>
        /// <param name="maskingObject">Masking object.</param>
        void AddMaskingObjectOperation(MaskingType maskingType, Common.ImageProcessing.Primitives.AIMaskingObject maskingObject);

        /// <summary>
        /// Add remove masking object.
        /// </summary>
        /// <param name="maskingType">Masking type.</param>
        /// <param name="maskingObject">Masking object.</param>
        void AddRemoveMaskingObjectOperation(MaskingType maskingType, Common.ImageProcessing.Primitives.AIMaskingObject maskingObject);

        /// <summary>
        /// Add init step.
        /// </summary>
        void AddInitOperation();

        /// <summary>
        /// Add parameter operation to local history.
        /// </summary>
        /// <param name="value">New value.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="setParamValue">Delegate for second parameter.</param>
        void AddSetParam(double value, double oldValue, Action<double> setParamValue);

        /// <summary>
        /// Add parameter operation to local history.
        /// </summary>
        /// <param name="value">New value.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="setParamValue">Delegate for second parameter.</param>
        void AddSetOptionalParam(object value, object oldValue, Action<object> setParamValue);

        /// <summary>
        /// Store state edit.
        /// </summary>
        void StoreCurrentStateEdit();
    }
}
