namespace Common.Core.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Threading.Tasks;
    using Common.Core.Interfaces;
    using IProcessingSettings = Common.Infrastructure.Interfaces.IProcessingSettings;
    using Common.Core.Models.Picker;
    using static Common.Infrastructure.Events.PickerEvents;
    using Common.Infrastructure.Logics;
    using MiplWrapper;
    using Prism.Events;

    /// <summary>
    /// Picker manager
    /// </summary>
    public class PickerManager : IDisposable
    {
        /// <summary>
        /// The event aggregator
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// The picker update model
        /// </summary>
        private readonly PickerUpdateModel _pickerUpdateModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="PickerManager"/> class
        /// </summary>
        /// <param name="processingSettings">The processing settings instance</param>
        /// <exception cref="System.ArgumentException">ProcessingSettings is null - null</exception>
        public PickerManager(IProcessingSettings processingSettings)
        {
            // A missing settings object fails here with ArgumentException, not
            // ArgumentNullException.
            var settings = processingSettings ?? throw new ArgumentException("ProcessingSettings is null", nameof(processingSettings));

            // The aggregator comes from the shared event container rather than from injection.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            // Matrix updates from the model are forwarded through this callback and published as
            // PreviewMatrixDataChanged.
            _pickerUpdateModel = new PickerUpdateModel(settings)
            {
                PreviewMatrixDataChanged = OnPreviewMatrixDataChanged
            };
        }

        /// <summary>
        /// Updates the picker position
        /// </summary>
        /// <param name="document">The image document instance</param>
        /// <param name="pixelPosition">The picker position</param>
        public void UpdatePickerPosition(IImageDocument document,
            Point pixelPosition)
        {
            _pickerUpdateModel?.GetPickerMatrix(document, pixelPosition);
        }

        /// <summary>
        /// Starts the update asynchronous
        /// </summary>
        /// <param name="document">The image document instance</param>
        /// <returns>The <see cref="Task"/> with boolean as <see cref="bool"/> representing do we need update preview or not</returns>
        public Task<bool> StartUpdateAsync(IImageDocument document)
        {
            // This returns null, not a completed task, if the model is missing, so awaiting it
            // would throw.
            return _pickerUpdateModel?.StartUpdateAsync(document);
        }

        /// <summary>
        /// Stop update
        /// </summary>
        /// <param name="document">The image document instance</param>
        public void StopUpdate(IImageDocument document)
        {
            _pickerUpdateModel?.StopUpdate(document);
        }

        /// <summary>
        /// On preview pixel colors matrix has been changed
        /// </summary>
        /// <param name="matrix">The pixel colors matrix</param>
        private void OnPreviewMatrixDataChanged(List<ColorData> matrix)
        {
            // The matrix list is published as it is, so subscribers receive the same list
            // instance.
            _eventAggregator.GetEvent<PreviewMatrixDataChanged>().Publish(matrix);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
