/*
 * Tracks which module the app has navigated to and turns right-panel visibility changes into
 * published events. The constructor subscribes to navigation events so that
 * ChangePanelVisibilityCanExecute can block panel toggling in some modules. Each visibility method
 * publishes the new state, and the histogram one also stores it in the DAM settings.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using static Common.Infrastructure.Events.UIEvents;
using Sydalin.DAM.Core.Settings;
using Prism.Events;

namespace Sydalin.RightPanel.Models
{
    public class RightPanelModel
    {
        private readonly IDAMSettings _settings;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Set only by navigation events; until the first one arrives it holds the enum's default
        /// value.
        /// </summary>
        NavigationToViewEnum _currentModule;

        public RightPanelModel(IDAMSettings settings, IEventAggregator eventAggregator)
        {
            _settings = settings;
            _eventAggregator = eventAggregator;

            Init();
        }

        public void LayersVisibilityChanged(bool state)
        {
            _eventAggregator.GetEvent<LayersVisibilityChangedEvent>().Publish(state);
        }

        public void HistogramVisibilityChanged(bool state)
        {
            _eventAggregator.GetEvent<HistogramVisibilityChangedEvent>().Publish(state);
            // Only histogram visibility is persisted, so later reads of IsHistogramVisible return
            // the last chosen state.
            _settings.IsHistogramVisible = state;
        }

        public void ImageInfoVisibilityChanged(bool state)
        {
            _eventAggregator.GetEvent<ImageInfoVisibilityChangedEvent>().Publish(state);
        }

        public bool ChangePanelVisibilityCanExecute()
        {
            var result = true;
            // Any module not listed leaves the result true; after navigating to EXPORT, for
            // example, toggling is refused.
            switch (_currentModule)
            {
                case NavigationToViewEnum.DAM:
                case NavigationToViewEnum.HELP:
                case NavigationToViewEnum.BACK:
                case NavigationToViewEnum.SHARE:
                case NavigationToViewEnum.EXPORT:
                    result = false;
                    break;
            }

            return result;
        }

        private void Init()
        {
            // Prism runs the handler on the UI thread, and false keeps only a weak reference, so
            // the subscription does not keep this model alive.
            _eventAggregator.GetEvent<Common.Infrastructure.Events.Navigation.NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread, false);
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum view)
        {
            _currentModule = view;
        }
    }
}
