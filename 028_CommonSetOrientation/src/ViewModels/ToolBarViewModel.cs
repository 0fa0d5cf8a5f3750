/*
 * Toolbar view model whose Done and Reset commands both navigate to the Orientation module. It
 * keeps the given SetOrientationModel, the global event aggregator and, after OnNavigateTo
 * receives a document, that document's layers manager. Init and OnNavigateFrom do nothing.
 */
using System;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.SetOrientation.Models;
using Prism.Events;

namespace Common.SetOrientation.ViewModels
{
    internal class ToolBarViewModel : ObservableItem
    {
        #region Private fields

        private readonly IEventAggregator _eventAggregator;
        private SetOrientationModel _setOrientationModel;
        private ILayersManager _layersManager;
        private IFilterDTO _filterDto;

        private SubscriptionToken _eventTokenCurrentLayoutChanged;
        private string _selectedLayoutName;

        #endregion

        #region Public fields
        
        public event Action ReinitControl;
        
        #endregion

        #region Construct

        /// <summary>
        /// The model is stored as given; nothing here checks it for null.
        /// </summary>
        public ToolBarViewModel(SetOrientationModel setOrientationModel)
        {
            // Taken from the shared EventContainer instance rather than passed in, so every
            // instance uses the same aggregator.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _setOrientationModel = setOrientationModel;
    
            Init();
        }

        #endregion
        
        #region Properties
        
        /// <summary>
        /// Translated on every read and never announced through a change notification, since the
        /// property has no setter.
        /// </summary>
        public string CurrentFilterName
        {
            get { return _filterDto.Name.Translate(); }
        }

        #endregion

        #region Commands

        private Prism.Commands.DelegateCommand _doneCommand;
        public Prism.Commands.DelegateCommand DoneCommand
        {
            get
            {
                return _doneCommand ??
                       (_doneCommand = new Prism.Commands.DelegateCommand(
                           DoneCommandExecute));
            }
        }

        private Prism.Commands.DelegateCommand _resetCommand;
        public Prism.Commands.DelegateCommand ResetCommand
        {
            get
            {
                return _resetCommand ??
                       (_resetCommand = new Prism.Commands.DelegateCommand(
                           ResetCommandExecute));
            }
        }
                
        #endregion

        #region Private methods

        private void Init()
        {
        }

        private void DoneCommandExecute()
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Orientation);
        }

        /// <summary>
        /// Same action as Done; the model is not reset here.
        /// </summary>
        private void ResetCommandExecute()
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Orientation);
        }
        #endregion
        
        #region Internal Methods
        
        /// <summary>
        /// A null document returns early and keeps any layers manager from an earlier call.
        /// </summary>
        internal void OnNavigateTo(IImageDocument document)
        {
            if (document == null)
            {
                return;
            }

            _layersManager = document.LayersManager;
        }

        internal void OnNavigateFrom()
        {
        }

        #endregion
    }
}
