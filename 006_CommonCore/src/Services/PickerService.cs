/*
 * Forwards picker position updates and start/stop requests for a document to PickerManager. The
 * layers manager is stored as given, and the event aggregator is taken from the shared
 * EventContainer instance rather than passed in.
 */
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Infrastructure.Logics;
using MiplWrapper;
using Prism.Events;
using System.Drawing;
using System.Threading.Tasks;

namespace Common.Core.Services
{
    public class PickerService
    {
        private readonly PickerManager _pickerManager;
        private readonly ILayersManager _layersManager;
        private readonly IEventAggregator _eventAggregator;

        public PickerService(PickerManager pickerManager, ILayersManager layersManager)
        {
            // Arguments are stored without null checks.
            _pickerManager = pickerManager;
            _layersManager = layersManager;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        public void UpdatePickerPosition(IImageDocument document, Point pixelPosition)
        {
            _pickerManager.UpdatePickerPosition(document, pixelPosition);
        }
        public Task<bool> StartUpdateAsync(IImageDocument document)
        {
            return _pickerManager.StartUpdateAsync(document);
        }
        public void StopUpdate(IImageDocument document)
        {
            _pickerManager.StopUpdate(document);
        }
    }
}
