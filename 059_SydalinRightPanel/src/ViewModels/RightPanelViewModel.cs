/*
 * Hosts the right panel's child view models (layers, filters, history steps, histogram) and the
 * flags that show or hide them. Each visibility setter hands the new value to a RightPanelModel,
 * which publishes it on the event aggregator. Init builds the children, applies the default
 * visibility, then assigns toggle actions and can-execute checks to shared mediator commands. The
 * lazy getters rebuild a child only if its field is null. The aggregator and the model must exist
 * before Init, because Init and the default-visibility step both call them.
 */
using Common.Core.Containers;
using Common.Histogram.ViewModels;
using Common.Infrastructure;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Events;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Common.UserControls.Controls.History.ViewModel;
using Sydalin.Core.Containers;
using Sydalin.DAM.Core.Settings;
using Sydalin.Layers.Models;
using Sydalin.Layers.ViewModels;
using Sydalin.RightPanel.Models;
using Prism.Events;
using Unity;
using Common.Filters.Interfaces;
using Sydalin.Filters.Interfaces;
using Sydalin.Filters.ViewModels;
using Sydalin.Filters.ViewModels.FiltersGroup;

namespace Sydalin.RightPanel.ViewModels
{
    public class RightPanelViewModel :ObservableItem
    {
        private HistogramViewModel _histogramViewModel;
        private readonly RightPanelModel _rightPanelModel;
        private readonly IEventAggregator _eventAggregator;

        private bool _layersIsVisible;
        private bool _histogramIsVisible;
        private bool _imageInfoIsVisible;
        /// <summary>
        /// Filters start visible, and their flag is not passed to the model, so no event is
        /// published for it.
        /// </summary>
        private bool _filtersIsVisible = true;
       
        private LayersViewModelBase _layersViewModel;
        private BaseFiltersGroupViewModel _filtersGroupViewModel;
        private HistoryStepsViewModel _historyStepViewModel;
        protected readonly SydalinContainer _container;

        private readonly IFiltersFactory _groupFiltersFactoryGroup;
        private readonly IEffectsFactory _effectsFactory;

        public RightPanelViewModel(SydalinContainer container, IFiltersFactory groupFiltersFactoryGroup,
            IEffectsFactory effectsFactory)
        {
            _container = container;

            _groupFiltersFactoryGroup = groupFiltersFactoryGroup;
            _effectsFactory = effectsFactory;
            // The layers model comes from the global IoC container rather than from a constructor
            // argument.
            var layersModel = ApplicationEnvironment.IOContainer.Instance.Resolve<LayersModel>();
            LayersViewModel = InitLayersViewModel(container, layersModel);

            // Must be assigned before the model is built and before Init, because both use the
            // aggregator.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            _rightPanelModel = new RightPanelModel(SettingsProvider.DAMSettings, _eventAggregator);

            Init();
        }

        public bool LayersIsVisible
        {
            get { return _layersIsVisible; }
            set
            {
                // The equality check stops a repeated set from publishing or notifying twice.
                if (_layersIsVisible != value)
                {
                    _layersIsVisible = value;
                    _rightPanelModel.LayersVisibilityChanged(value);
                    RaisePropertyChanged();
                }
            }
        }

        public bool HistogramIsVisible
        {
            get { return _histogramIsVisible; }
            set
            {
                if (_histogramIsVisible != value)
                {
                    _histogramIsVisible = value;
                    // The model also writes this value into the DAM settings.
                    _rightPanelModel.HistogramVisibilityChanged(value);
                    RaisePropertyChanged();
                }
            }
        }

        public bool ImageInfoIsVisible
        {
            get { return _imageInfoIsVisible; }
            set
            {
                if (_imageInfoIsVisible != value)
                {
                    _imageInfoIsVisible = value;
                    _rightPanelModel.ImageInfoVisibilityChanged(value);
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The filters catalog: the filter-group tabs and their filters.
        /// </summary>
        public bool FiltersIsVisible
        {
            get => _filtersIsVisible;
            set => SetProperty(ref _filtersIsVisible, value);
        }

        public LayersViewModelBase LayersViewModel
        {
            get => _layersViewModel;
            set
            {
                // Identity is compared, so assigning an equal but distinct instance still raises
                // the change.
                if (!ReferenceEquals(_layersViewModel, value))
                {
                    _layersViewModel = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Init fills the field eagerly, so the getter normally returns that instance; it creates a
        /// new one only if the field is null.
        /// </summary>
        public BaseFiltersGroupViewModel FiltersGroupViewModel =>
               GetFiltersGroupViewModel();

        public HistoryStepsViewModel HistoryStepsViewModel =>
            GetHistoryStepsViewModel();

        public HistogramViewModel HistogramViewModel =>
            GetHistogramViewModel();

        /// <summary>
        /// Read from the app settings on every access; SetDefaultPanelVisible uses it once to hide
        /// image info when extended navigation is on.
        /// </summary>
        public bool IsExtendedNavigation => AppStorages.AppSettings.IsRightPanelNavigationExtended;

        private void SetDefaultPanelVisible()
        {
            // If the saved setting is true, the setter changes the field to true, publishes true
            // and writes true back to the settings.
            HistogramIsVisible = SettingsProvider.DAMSettings.IsHistogramVisible;

            LayersIsVisible = true;
            // Extended navigation on gives false, so image info starts hidden; off gives true.
            ImageInfoIsVisible = !IsExtendedNavigation;

            // These calls publish unconditionally, because the setters above stay silent when the
            // value equals the field's default false. Image info is published with the value the
            // property was set to.
            _rightPanelModel.ImageInfoVisibilityChanged(ImageInfoIsVisible);
            _rightPanelModel.HistogramVisibilityChanged(HistogramIsVisible);
            _rightPanelModel.LayersVisibilityChanged(true);
        }

        private void Init()
        {
            // Children are built here rather than on first access, so the property getters below
            // find them already set.
            _filtersGroupViewModel = new FiltersGroupViewModel(_container, _groupFiltersFactoryGroup, _effectsFactory);
            _historyStepViewModel = new HistoryStepsViewModel(_eventAggregator, null);
            _histogramViewModel = new HistogramViewModel(_container.RenderManager);
            // Defaults are applied before any mediator command is pointed at this instance.
            SetDefaultPanelVisible();

            var panelVisibilityMediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // These are property assignments, so each one replaces any action the shared command
            // held before.
            panelVisibilityMediator.PanelsVisibilityCommands.LayersPanelVisibilityChange.ActionExecute = ChangeLayersPanelVisibility;
            panelVisibilityMediator.PanelsVisibilityCommands.HistoharmPanelVisibilityChange.ActionExecute = ChangeHistogramVisibility;
            panelVisibilityMediator.PanelsVisibilityCommands.ImageInfoVisibilityChange.ActionExecute = ChangeImageInfoVisibility;
            // The filters toggle goes through the property, so only PropertyChanged reports it.
            panelVisibilityMediator.PanelsVisibilityCommands.FiltersPanelVisibilityChange.ActionExecute = () => FiltersIsVisible = !FiltersIsVisible;

            // Only the layers and histogram commands get the module check; the image-info and
            // filters commands are left as they were.
            panelVisibilityMediator.PanelsVisibilityCommands.LayersPanelVisibilityChange.FunctionCanExecute = _rightPanelModel.ChangePanelVisibilityCanExecute;
            panelVisibilityMediator.PanelsVisibilityCommands.HistoharmPanelVisibilityChange.FunctionCanExecute = _rightPanelModel.ChangePanelVisibilityCanExecute;
        }

        private void ChangeLayersPanelVisibility()
        {
            // Going through the setter makes each toggle publish the event and raise
            // PropertyChanged.
            LayersIsVisible = !LayersIsVisible;
        }

        private void ChangeHistogramVisibility()
        {
            HistogramIsVisible = !HistogramIsVisible;
        }

        private void ChangeImageInfoVisibility()
        {
            ImageInfoIsVisible = !ImageInfoIsVisible;
        }

        /// <summary>
        /// Virtual, so a subclass can supply a different filters group; the other two getters
        /// cannot be overridden.
        /// </summary>
        protected virtual BaseFiltersGroupViewModel GetFiltersGroupViewModel()
        {
            return _filtersGroupViewModel ??
                   (_filtersGroupViewModel =
                       new FiltersGroupViewModel(_container, _groupFiltersFactoryGroup, _effectsFactory));
        }

        protected HistoryStepsViewModel GetHistoryStepsViewModel()
        {
            return _historyStepViewModel ?? (_historyStepViewModel = new HistoryStepsViewModel(_eventAggregator, null));
        }

        protected HistogramViewModel GetHistogramViewModel()
        {
            return _histogramViewModel ?? (_histogramViewModel = new HistogramViewModel(_container.RenderManager));
        }

        /// <summary>
        /// Creates the concrete LayersViewModel and exposes it only through the base type.
        /// </summary>
        private LayersViewModelBase InitLayersViewModel(SydalinContainer container, LayersModel layersModel)
        {
            return new LayersViewModel(container, layersModel);
        }
    }
}
