using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Infrastructure.Logics;
using Prism.Events;
using Sydalin.Core.Containers;
using Sydalin.Filters.Interfaces;
using Sydalin4.RightPanel.ViewModels.TabButtons;
using static Common.Core.Events.DocumentEvents;
using static Common.Core.Events.HistoryEvents;

namespace Sydalin.Filters.ViewModels.FiltersGroup
{
    /// <summary>
    /// The tabs of filter groups for the document open in the editor. They are made for each new
    /// document; after each history step (an edit, undo or redo) the shown values are read again.
    /// </summary>
    public class FiltersGroupViewModel : BaseFiltersGroupViewModel
    {
        private readonly IFiltersFactory _filtersFactory;
        private readonly IEffectsFactory _effectsFactory;
        private List<FiltersTabButtonViewModel> _tabs;

        public FiltersGroupViewModel(SydalinContainer container, IFiltersFactory filtersFactory, IEffectsFactory effectsFactory)
        {
            _filtersFactory = filtersFactory;
            _effectsFactory = effectsFactory;

            var eventAggregator = EventContainer.EventInstance.EventAggregator;
            eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<CurrentStepChanged>().Subscribe(_ => _tabs?.ForEach(tab => tab.Filters.ForEach(filter => filter.RefreshValues())),
                ThreadOption.UIThread, true);
        }

        public List<FiltersTabButtonViewModel> Tabs
        {
            get => _tabs;
            private set => SetProperty(ref _tabs, value);
        }

        /// <summary>
        /// The first tab is chosen when the tabs are made, so its filters show without a click.
        /// </summary>
        private void OnNewDocumentCreated(IImageDocument document)
        {
            Tabs = _filtersFactory.CreateTabs(document, _effectsFactory);
            if (Tabs.Count > 0)
            {
                Tabs[0].IsSelected = true;
            }
        }
    }
}
