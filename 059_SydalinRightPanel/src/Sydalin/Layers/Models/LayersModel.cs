using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces;
using Prism.Events;
using static Common.Core.Events.DocumentEvents;
using static Common.Core.Events.HistoryEvents;

namespace Sydalin.Layers.Models
{
    /// <summary>
    /// The layers of the document open in the editor. They are read again for each new document
    /// and each history step, since every layer edit, undo and redo makes one.
    /// </summary>
    public class LayersModel
    {
        private IImageDocument _document;

        public LayersModel(IEventAggregator eventAggregator)
        {
            eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<CurrentStepChanged>().Subscribe(_ => LayersChanged?.Invoke(), ThreadOption.UIThread, true);
        }

        public event Action LayersChanged;

        /// <summary>
        /// A copy, bottom layer first; null while no document is open.
        /// </summary>
        public List<ILayer> GetLayers() => _document?.Layers.ToList();

        private void OnNewDocumentCreated(IImageDocument document)
        {
            _document = document;
            LayersChanged?.Invoke();
        }
    }
}
