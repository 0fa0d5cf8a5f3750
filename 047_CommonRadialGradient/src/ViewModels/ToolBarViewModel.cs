/*
 * Backs the radial gradient toolbar. It exposes mask commands that call RadialGradientModel with
 * the current layout's ID and then redraw the mask. It also tracks mask visibility and inversion,
 * shows the current layout's name, and navigates to the filter list on apply or cancel.
 * RadialGradientViewModel supplies the model and listens to ReinitControl and
 * MaskVisibilityChanged. OnNavigateTo stores the document and subscribes to event aggregator
 * events, keeping tokens that OnNavigateFrom uses to unsubscribe. The mask commands dereference
 * the stored document, so OnNavigateTo must have run before any of them executes.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using static Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Common.RadialGradient.Models;
using Prism.Commands;
using Prism.Events;
using System;
using System.Windows.Input;

namespace Common.RadialGradient.ViewModels
{
    internal class ToolBarViewModel : ObservableItem
    {
        #region Private fields

        private readonly IEventAggregator _eventAggregator;
        private IImageDocument _document;
        private RadialGradientModel _gradientModel;

        /// <summary>
        /// Tokens from the subscriptions made in OnNavigateTo, kept so OnNavigateFrom removes
        /// exactly those handlers; each new OnNavigateTo overwrites them.
        /// </summary>
        private SubscriptionToken _eventTokenCurrentLayoutChanged;
        private SubscriptionToken _eventTokenShowMask;
        private SubscriptionToken _eventTokenLayerMaskChanged;
        private SubscriptionToken _eventTokenFilterMaskChanged;

        private string _selectedLayoutName;
        private bool _isMaskInverted;
        /// <summary>
        /// Mask visibility and inversion persist across navigations, so a mask left visible starts
        /// receiving again on the next OnNavigateTo.
        /// </summary>
        private bool _isMaskVisible;
        private NavigationToViewEnum _currentMaskMode;

        /// <summary>
        /// Set by Init in the constructor. The cached mask commands take their can-execute
        /// functions from it, so it must exist before any of them is first read.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;

        #region Commands

        private DelegateCommand _applyCommand;
        private DelegateCommand _cancelCommand;

        private DelegateCommand _invertMaskCommand;
        private DelegateCommand _fillMaskCommand;
        private DelegateCommand _copyMaskCommand;
        private DelegateCommand _pasteMaskCommand;

        #endregion Commands

        #endregion Private fields

        #region Public Properties

        #region Commands

        #region Apply/Cancel commands

        public DelegateCommand ApplyCommand =>
            _applyCommand ?? (_applyCommand = new DelegateCommand(ApplyCommandExecute));

        public DelegateCommand CancelCommand =>
            _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelCommandExecute));
        #endregion

        #region Mask commands

        /// <summary>
        /// Unlike the other mask commands, a new instance is built on every read and has no
        /// can-execute function, so it is always enabled. After clearing, it redraws the mask and
        /// raises ReinitControl, which the owning view model handles by resetting
        /// IsControlInitialized.
        /// </summary>
        public DelegateCommand ClearMaskCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    _gradientModel.ClearMask(_document.CurrentLayout.ID);

                    this.RedrawMask();
                    this.RaiseReinitControl();
                });
            }
        }

        /// <summary>
        /// Built once on first read and cached; enablement comes from the mediator's InvertMask
        /// function. Fill, copy and paste follow the same pattern, each redrawing the mask after
        /// the model call.
        /// </summary>
        public DelegateCommand InvertMaskCommand
        {
            get
            {
                DelegateCommand cmd = _invertMaskCommand ??
                    (_invertMaskCommand =
                    new DelegateCommand(() =>
                    {
                        _gradientModel.InvertMask(_document.CurrentLayout.ID);
                        this.RedrawMask();
                    },
                    _mediatorContainer.MaskCommands.InvertMask.FunctionCanExecute));

                return cmd;
            }
        }

        public DelegateCommand FillMaskCommand
        {
            get
            {
                DelegateCommand cmd = _fillMaskCommand ??
                    (_fillMaskCommand =
                    new DelegateCommand(() =>
                    {
                        _gradientModel.FillMask(_document.CurrentLayout.ID);
                        this.RedrawMask();
                    },
                    _mediatorContainer.MaskCommands.FillMask.FunctionCanExecute));

                return cmd;
            }
        }

        public DelegateCommand CopyMaskCommand
        {
            get
            {
                DelegateCommand cmd = _copyMaskCommand ??
                    (_copyMaskCommand =
                    new DelegateCommand(() =>
                    {
                        _gradientModel.CopyMask(_document.CurrentLayout.ID);
                        this.RedrawMask();
                    },
                    _mediatorContainer.MaskCommands.CopyMask.FunctionCanExecute));

                return cmd;
            }
        }

        public DelegateCommand PasteMaskCommand
        {
            get
            {
                DelegateCommand cmd = _pasteMaskCommand ??
                    (_pasteMaskCommand =
                    new DelegateCommand(() =>
                    {
                        _gradientModel.PasteMask(_document.CurrentLayout.ID);
                        this.RedrawMask();
                    },
                    _mediatorContainer.MaskCommands.PasteMask.FunctionCanExecute));

                return cmd;
            }
        }

        /// <summary>
        /// A new instance on each read; it toggles IsMaskVisible through the property so the
        /// property's side effects run.
        /// </summary>
        public ICommand InvertMaskVisibilityCommand
        {
            get { return new DelegateCommand(InvertMaskVisibility); }
        }

        #endregion

        #endregion

        public NavigationToViewEnum CurrentMaskMode
        {
            get { return _currentMaskMode; }
            // There is no equality check, so assigning the same value still raises
            // PropertyChanged; the double assignment in OnNavigateTo depends on that.
            set
            {
                _currentMaskMode = value;
                this.RaisePropertyChanged(nameof(CurrentMaskMode));
            }
        }

        public string SelectedLayoutName
        {
            get { return _selectedLayoutName; }
            set
            {
                _selectedLayoutName = value;
                this.RaisePropertyChanged(nameof(SelectedLayoutName));
            }
        }

        /// <summary>
        /// Equal values are ignored. A real change first starts or stops mask reception through
        /// UpdateMaskVisibility and only then raises the change.
        /// </summary>
        public bool IsMaskVisible
        {
            get { return _isMaskVisible; }
            set
            {
                if (_isMaskVisible == value)
                    return;

                _isMaskVisible = value;
                UpdateMaskVisibility(value);
                this.RaisePropertyChanged(nameof(IsMaskVisible));
            }
        }

        /// <summary>
        /// Same pattern as IsMaskVisible: the model receives the new inversion before the change is
        /// raised.
        /// </summary>
        public bool IsMaskInverted
        {
            get { return _isMaskInverted; }
            set
            {
                if (_isMaskInverted == value)
                    return;

                _isMaskInverted = value;
                UpdateMaskInvert(value);
                this.RaisePropertyChanged(nameof(IsMaskInverted));
            }
        }

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Takes the aggregator from the shared event container; Init then gets the mediator and
        /// registers this toolbar's apply action.
        /// </summary>
        public ToolBarViewModel(RadialGradientModel gradientModel)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _gradientModel = gradientModel;

            Init();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Restarts reception by stopping and then starting it, only while the mask is visible;
        /// with the mask hidden nothing happens.
        /// </summary>
        public void RedrawMask()
        {
            if (IsMaskVisible)
            {
                _gradientModel.StopReceiveMask();
                _gradientModel.StartReceiveMask();
            }
        }

        #endregion

        #region Commands Logic

        private void Init()
        {
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // Routes the mediator's RadialDone action to the same navigation as Apply; a later
            // toolbar instance replaces this assignment.
            _mediatorContainer.ModesCommands.RadialDone.ActionExecute = ApplyCommandExecute;
        }

        private void ApplyCommandExecute()
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.FilterList);
        }

        /// <summary>
        /// Cancel asks the model to drop the gradient before leaving, while Apply only navigates; a
        /// null model skips the cancel step.
        /// </summary>
        private void CancelCommandExecute()
        {
            _gradientModel?.CancelGradient();
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.FilterList);
        }

        #endregion

        #region Private method

        private void OnLayoutChanged(Core.Interfaces.ILayout layout)
        {
            // A null layout clears the displayed name.
            SelectedLayoutName = layout?.Name;
        }

        /// <summary>
        /// Unlike RedrawMask, this starts reception without stopping it first, and only while the
        /// mask is visible.
        /// </summary>
        private void UpdateMaskInvert(bool isInverted)
        {
            if (_gradientModel == null)
                return;

            _gradientModel.SetMaskInvert(isInverted);

            if (_isMaskVisible)
            {
                _gradientModel.StartReceiveMask();
            }
        }

        private void UpdateMaskVisibility(bool isMaskVisible)
        {
            if (_gradientModel == null)
                return;

            // The owner is told before reception changes, so the image view's mask flag is set
            // first. Hiding also stops reception and raises UpdateMask.
            RaiseMaskVisibilityChanged(isMaskVisible);

            if (isMaskVisible)
            {
                _gradientModel.StartReceiveMask();
            }
            else
            {
                _gradientModel.StopReceiveMask();
                RaiseUpdateMask();
            }
        }

        private void RaiseUpdateMask()
        {
            UpdateMask?.Invoke();
        }

        private void RaiseReinitControl()
        {
            ReinitControl?.Invoke();
        }

        private void RaiseMaskVisibilityChanged(bool maskVisibility)
        {
            MaskVisibilityChanged?.Invoke(maskVisibility);
        }

        #endregion

        #region Events

        public event Action UpdateMask;
        public event Action ReinitControl;
        public event Action<bool> MaskVisibilityChanged;

        #endregion Events

        #region Internal methods

        /// <summary>
        /// A null document leaves the earlier document and subscriptions as they were.
        /// </summary>
        internal void OnNavigateTo(IImageDocument document)
        {
            if (document == null)
                return;

            _document = document;

            // CurrentMaskMode is designed to make two transitions when navigating:
            // on the first one it need to navigate to None and on the second to the Module name.
            // If the transition to the same state does not occur, the data binding in the UI is not triggered.
            CurrentMaskMode = NavigationToViewEnum.None;
            CurrentMaskMode = NavigationToViewEnum.Aurora;

            _eventTokenCurrentLayoutChanged = _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnLayoutChanged);

            _eventTokenShowMask = _eventAggregator.GetEvent<ShowMask>().Subscribe(ShowMask);

            _eventTokenLayerMaskChanged = _eventAggregator.GetEvent<LayerMaskChanged>().Subscribe(parameters =>
            {
                UpdateBrushMenuAvalaibility();
            });

            _eventTokenFilterMaskChanged = _eventAggregator.GetEvent<FilterMaskChanged>().Subscribe(parameters =>
            {
                UpdateBrushMenuAvalaibility();
            });

            // Shows the current layout's name at once instead of waiting for the next
            // CurrentLayoutChanged event.
            this.OnLayoutChanged(_document?.CurrentLayout);

            if (_isMaskVisible)
            {
                _gradientModel.StartReceiveMask();
            }

            // Refreshes command enablement once the document is known, as the LayerMaskChanged and
            // FilterMaskChanged handlers do on each mask change.
            this.UpdateBrushMenuAvalaibility();
        }

        private void ShowMask(bool isShow)
        {
            IsMaskVisible = isShow;
        }

        /// <summary>
        /// Only unsubscribes; the stored document, the mask state and the mediator's RadialDone
        /// action are left in place.
        /// </summary>
        internal void OnNavigateFrom()
        {
            _eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(_eventTokenCurrentLayoutChanged);
            _eventAggregator.GetEvent<ShowMask>().Unsubscribe(_eventTokenShowMask);
            _eventAggregator.GetEvent<LayerMaskChanged>().Unsubscribe(_eventTokenLayerMaskChanged);
            _eventAggregator.GetEvent<FilterMaskChanged>().Unsubscribe(_eventTokenFilterMaskChanged);
        }

        /// <summary>
        /// Reading each property also creates its cached command if it does not exist yet.
        /// </summary>
        private void UpdateBrushMenuAvalaibility()
        {
            this.FillMaskCommand.RaiseCanExecuteChanged();
            this.ClearMaskCommand.RaiseCanExecuteChanged();
            this.CopyMaskCommand.RaiseCanExecuteChanged();
            this.PasteMaskCommand.RaiseCanExecuteChanged();
            this.InvertMaskCommand.RaiseCanExecuteChanged();
        }

        private void InvertMaskVisibility()
        {
            IsMaskVisible = !IsMaskVisible;
        }

        #endregion
    }
}
