/*
 * Tracks the current image document and active module from event-aggregator events, and passes hot
 * and cold pixel display flags on to that document's layers service. Creating a new document
 * replaces the stored one and raises HideClipping, so listeners can reset their toggles.
 * Navigation events record the module that decides whether the show/hide clipping command may run.
 * Subscriptions are made once in the constructor, so until the first events arrive the document is
 * null and the module holds the enum's default value.
 */
using System;
using static Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.ShowHotAndColdPixelsPanel.Models
{
    public class ShowHotAndColdPixelsModel
    {
        #region Fields

        private readonly IEventAggregator _eventAggregator;

        private IImageDocument _document;
        private NavigationToViewEnum _currentModule;

        #endregion Fields

        public event Action HideClipping;

        public ShowHotAndColdPixelsModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        public void SetShowColdPixels(bool showColdPixels)
        {
            // The null-conditional chain makes this do nothing until a document has been created,
            // or when the document has no layers service.
            _document?.LayersService?.SetShowColdPixels(_document, showColdPixels);
        }

        public void SetShowHotPixels(bool showHotPixels)
        {
            _document?.LayersService?.SetShowHotPixels(_document, showHotPixels);
        }
            
        public void PublishClippingVisibilityChanged(bool state)
        {
            _eventAggregator.GetEvent<ClippingVisibilityChangedEvent>().Publish(state);
        }

        public bool ShowHideClippingCanExecute()
        {
            // Clipping can be toggled only while the Develop module is active.
            return _currentModule == NavigationToViewEnum.Develop;
        }

        #region Init

        private void Init()
        {
            // With keepSubscriberReferenceAlive set to false, Prism holds this model weakly, so
            // its owner must keep it alive for the handlers to keep firing.
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread, false);
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum view)
        {
            _currentModule = view;
        }

        private void OnNewDocumentCreated(IImageDocument document)
        {
            // The document is stored before HideClipping is raised, so handlers that push flags
            // through the setters reach the new document.
            _document = document;
            HideClipping?.Invoke();
        }

        #endregion Init
    }
}
