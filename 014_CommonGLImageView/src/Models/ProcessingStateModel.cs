using System;
using Common.Core.Events;
using Prism.Events;

namespace Common.GLImageView.Models
{
    /// <summary>
    /// Follows the document render events and reports whether an image is being processed.
    /// </summary>
    public class ProcessingStateModel
    {
        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Срабатывает при начале (true) и окончании (false) обработки изображения.
        /// </summary>
        public event Action<bool> ImageProcessingStateChanged;

        public ProcessingStateModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<DocumentEvents.RenderStarted>()
                .Subscribe(() => RaiseImageProcessingStateChanged(true), ThreadOption.UIThread, true);
            _eventAggregator.GetEvent<DocumentEvents.RenderFinished>()
                .Subscribe(() => RaiseImageProcessingStateChanged(false), ThreadOption.UIThread, true);
        }

        private void RaiseImageProcessingStateChanged(bool isProcessing)
        {
            ImageProcessingStateChanged?.Invoke(isProcessing);
        }
    }
}
