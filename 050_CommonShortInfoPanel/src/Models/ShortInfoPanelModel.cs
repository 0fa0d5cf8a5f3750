/*
 * Tracks the current image document through Prism events and republishes its size and color depth.
 * A new-document event stores the document. That event and content-change events both rebuild a
 * DocumentShortInfo and raise DocumentShortInfoChanged. Nothing is raised until a document with
 * image info exists.
 */
using static Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Logics;
using Common.ShortInfoPanel.DataModels;
using Prism.Events;
using System;

namespace Common.ShortInfoPanel.Models
{
    internal class ShortInfoPanelModel
    {
        protected readonly IEventAggregator _eventAggregator;
        private DocumentShortInfo _documentShortInfo;
        private IImageDocument _document;

        public event Action<DocumentShortInfo> DocumentShortInfoChanged;

        public ShortInfoPanelModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        private void Init()
        {
            // Handlers run on the UI thread, and false means the aggregator keeps only a weak
            // reference to them.
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<DocumentContentChangedEvent>().Subscribe(OnDocumentContentChanged, ThreadOption.UIThread, false);
        }

        public void OnDocumentContentChanged()
        {
            SetCurrentDocumentInfo();
        }
        
        public void OnNewDocumentCreated(IImageDocument imageDocument)
        {
            _document = imageDocument;
            SetCurrentDocumentInfo();
        }

        private void SetCurrentDocumentInfo()
        {
            var imageInfo = _document?.ImageStorage?.ImageInfo;
            // A content change before any document arrives, or a document lacking storage or image
            // info, keeps the last snapshot and raises nothing.
            if (imageInfo == null) return;

            // A new object each time, so listeners see a new reference rather than a mutated
            // instance.
            _documentShortInfo = new DocumentShortInfo()
            {
                Width = imageInfo.CurrentImageSize.Width,
                Height = imageInfo.CurrentImageSize.Height,
                ColorDepth = imageInfo.ColorDepth
            };

            RaiseImageInfoChanged();
        }

        private void RaiseImageInfoChanged()
        {
            DocumentShortInfoChanged?.Invoke(_documentShortInfo);
        }
    }
}
