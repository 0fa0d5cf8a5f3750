/*
 * Backs the gradient toolbar: mask commands (fill, clear, copy, paste and invert), mask visibility
 * and subtract mode. All of these act on the LinearGradientModel it shares with
 * LinearGradientViewModel. The mask commands act on the current layout of the document stored by
 * OnNavigateTo, so they need a prior navigation. OnNavigateTo also subscribes to layout and mask
 * events through the event aggregator, and OnNavigateFrom unsubscribes them with the saved tokens.
 * Changes reach the owning view model through the ReinitControl and MaskVisibilityChanged events,
 * and both apply and cancel leave for the Crop module.
 */
namespace Common.LinearGradient.ViewModels
{
  using System;
  using System.Diagnostics;
  using System.Windows;
  using System.Windows.Input;

  using static Common.Core.Events.DocumentEvents;
  using Common.Core.Interfaces;
  using Common.Core.Interfaces.ImageView;
  using Common.Infrastructure.Enums;
  using Common.Infrastructure.Extensions;
  using Common.Infrastructure.Interfaces;
  using Common.Infrastructure.Logics;
  using Common.Infrastructure.Mediators;
  using Common.LinearGradient.Models;
  using Common.MVVM;


  using Prism.Commands;
  using Prism.Events;

  internal class ToolBarViewModel : ObservableItem
  {
    #region Fields

    private readonly IEventAggregator _eventAggregator;
    private IImageDocument _document;
    private readonly LinearGradientModel _gradientModel;

    /// <summary>
    /// Tokens saved by OnNavigateTo so that OnNavigateFrom can unsubscribe exactly those handlers.
    /// </summary>
    private SubscriptionToken _eventTokenCurrentLayoutChanged;
    private SubscriptionToken _eventTokenShowMask;
    private SubscriptionToken _eventTokenLayerMaskChanged;
    private SubscriptionToken _eventTokenFilterMaskChanged;


    private string _selectedLayoutName;
    private bool _isSubtract;
    private bool _isMaskVisible;

    #endregion

    #region Properties

    /// <summary>
    /// UpdateMask is raised when the mask is hidden, and ReinitControl after the mask is cleared;
    /// MaskVisibilityChanged carries each accepted change of IsMaskVisible.
    /// </summary>
    public event Action UpdateMask;
    public event Action ReinitControl;
    public event Action<bool> MaskVisibilityChanged;


    private NavigationToViewEnum _currentMaskMode;
    private ICommonCommandMediatorContainer _mediatorContainer;

    /// <summary>
    /// The setter raises PropertyChanged even when the value is unchanged.
    /// </summary>
    public NavigationToViewEnum CurrentMaskMode
    {
      get { return _currentMaskMode; }
      set { _currentMaskMode = value; RaisePropertyChanged(); }
    }

    public string SelectedLayoutName
    {
      get => _selectedLayoutName;
      set
      {
        _selectedLayoutName = value;
        RaisePropertyChanged();
      }
    }

    public bool IsSubtract
    {
      get => _isSubtract;
      set
      {
        // Repeated values are ignored; a real change goes to the model before the property change
        // is raised.
        if (_isSubtract == value)
        {
          return;
        }

        _isSubtract = value;
        this.UpdateIsSubtract(value);
        this.RaisePropertyChanged();
      }
    }

    public bool IsMaskVisible
    {
      get => _isMaskVisible;
      set
      {
        if (_isMaskVisible == value)
        {
          return;
        }

        // The field is set before UpdateMaskVisibility runs, so RedrawMask and UpdateIsSubtract
        // already see the new value.
        _isMaskVisible = value;
        this.UpdateMaskVisibility(value);
        this.RaisePropertyChanged();
      }
    }

    private DelegateCommand _applyCommand;
    public DelegateCommand ApplyCommand => this._applyCommand ?? (this._applyCommand = new DelegateCommand(this.ApplyCommandExecute));

    private DelegateCommand _cancelCommand;
    public DelegateCommand CancelCommand => this._cancelCommand ?? (this._cancelCommand = new DelegateCommand(this.CancelCommandExecute));

    /// <summary>
    /// A new command is built on every read. Clearing also raises ReinitControl, which makes the
    /// owning view model reset IsControlInitialized to false.
    /// </summary>
    public DelegateCommand ClearMaskCommand => new DelegateCommand(() =>
    {
      _gradientModel.ClearMask(_document.CurrentLayout.ID);
      this.RedrawMask();
      this.RaiseReinitControl();
    });

    private DelegateCommand _invertMaskCommand;
    /// <summary>
    /// Each mask command is created on first read with its can-execute function from the command
    /// mediator, which Init fetches in the constructor; each one redraws the mask after changing
    /// it.
    /// </summary>
    public DelegateCommand InvertMaskCommand => _invertMaskCommand ?? (_invertMaskCommand = new DelegateCommand(() =>
    {
      _gradientModel.InvertMask(_document.CurrentLayout.ID);
      this.RedrawMask();
    }, _mediatorContainer.MaskCommands.InvertMask.FunctionCanExecute));

    private DelegateCommand _fillMaskCommand;
    public DelegateCommand FillMaskCommand => _fillMaskCommand ?? (_fillMaskCommand = new DelegateCommand(() =>
    {
      _gradientModel.FillMask(_document.CurrentLayout.ID);
      this.RedrawMask();
    }, _mediatorContainer.MaskCommands.FillMask.FunctionCanExecute));

    private DelegateCommand _copyMaskCommand;
    public DelegateCommand CopyMaskCommand => _copyMaskCommand ?? (_copyMaskCommand = new DelegateCommand(() =>
    {
      _gradientModel.CopyMask(_document.CurrentLayout.ID);
      this.RedrawMask();
    }, _mediatorContainer.MaskCommands.CopyMask.FunctionCanExecute));

    private DelegateCommand _pasteMaskCommand;
    public DelegateCommand PasteMaskCommand => _pasteMaskCommand ?? (_pasteMaskCommand = new DelegateCommand(() =>
    {
      _gradientModel.PasteMask(_document.CurrentLayout.ID);
      this.RedrawMask();
    }, _mediatorContainer.MaskCommands.PasteMask.FunctionCanExecute));

    public ICommand InvertMaskVisibilityCommand => new DelegateCommand(InvertMaskVisibility);
    #endregion

    #region Constructors

    public ToolBarViewModel(LinearGradientModel gradientModel)
    {
      _eventAggregator = EventContainer.EventInstance.EventAggregator;
      _gradientModel = gradientModel;
      this.Init();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Stopping before starting restarts mask reception; nothing happens while the mask is hidden.
    /// </summary>
    public void RedrawMask()
    {
      if (IsMaskVisible)
      {
        _gradientModel.StopReceiveMask();
        _gradientModel.StartReceiveMask();
      }
    }
    /// <summary>
    /// Инициализация.
    /// </summary>
    private void Init()
    {
      _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

      // Registers ApplyCommandExecute as the mediator's GradientDone action, so that command also
      // leaves for the Crop module.
      _mediatorContainer.ModesCommands.GradientDone.ActionExecute = ApplyCommandExecute;
    }

    private void ApplyCommandExecute()
    {
      // Applying makes no model call here; ApplyGradient is reached only through
      // LinearGradientViewModel's GradientChangedCommand.
      NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Crop);
    }

    private void CancelCommandExecute()
    {
      // The gradient is cancelled in the model before navigating away.
      _gradientModel?.CancelGradient();
      NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Crop);
    }

    /// <summary>
    /// Current layout changed.
    /// </summary>
    /// <param name="layout"> Current layout. </param>
    private void OnLayoutChanged(ILayout layout)
    {
      // A null layout clears the shown name.
      SelectedLayoutName = layout?.Name;
    }

    private void UpdateIsSubtract(bool isSubtract)
    {
      if (_gradientModel == null)
      {
        return;
      }

      // With the mask shown, reception is started again so the new mode is reflected; unlike
      // RedrawMask, no stop comes first.
      _gradientModel.SetSubtractMode(isSubtract);
      if (_isMaskVisible)
      {
        _gradientModel.StartReceiveMask();
      }
    }

    /// <summary>
    /// Обновить параметр маски.
    /// </summary>
    /// <param name="isMaskVisible"> Введено в состояние showMask.</param>
    private void UpdateMaskVisibility(bool isMaskVisible)
    {
      if (_gradientModel == null)
      {
        return;
      }

      // Listeners hear the new visibility before the model starts or stops sending mask data;
      // hiding the mask also raises UpdateMask.
      this.RaiseMaskVisibilityChanged(isMaskVisible);
      if (isMaskVisible)
      {
        _gradientModel.StartReceiveMask();
      }
      else
      {
        _gradientModel.StopReceiveMask();
        this.RaiseUpdateMask();
      }
    }

    /// <summary>
    /// Рейз события Обновления маски при отсутствии пользовательского ввода.
    /// </summary>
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

    #region  Methods

    /// <summary>
    /// Navigated to this view.
    /// </summary>
    /// <param name="document"> Open document. </param>
    internal void OnNavigateTo(IImageDocument document)
    {
      if (document == null)
      {
        return;
      }

      this._document = document;
      // Passing through Nothing gives bindings a value change even when the mode was already
      // LinearGradient.
      this.CurrentMaskMode = NavigationToViewEnum.Nothing;
      this.CurrentMaskMode = NavigationToViewEnum.LinearGradient;

      this._eventTokenCurrentLayoutChanged = this._eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnLayoutChanged);
      this._eventTokenShowMask = this._eventAggregator.GetEvent<ShowMask>().Subscribe(this.ShowMask);
      // Any change to a layer or filter mask re-evaluates which mask commands can run.
      this._eventTokenLayerMaskChanged = this._eventAggregator.GetEvent<LayerMaskChanged>().Subscribe(parameters =>
      {
        this.UpdateBrushMenuAvalaibility();
      });
      this._eventTokenFilterMaskChanged = this._eventAggregator.GetEvent<FilterMaskChanged>().Subscribe(parameters =>
      {
        this.UpdateBrushMenuAvalaibility();
      });

      // Fills in the layout name at once instead of waiting for the next CurrentLayoutChanged
      // event.
      this.OnLayoutChanged(_document.CurrentLayout);

      // Visibility is kept across navigations, so a shown mask starts receiving again on return.
      if(_isMaskVisible)
      {
        _gradientModel.StartReceiveMask();
      }
      this.UpdateBrushMenuAvalaibility();
    }

    private void ShowMask(bool isShow)
    {
      // Goes through the setter, so a repeated value has no effect.
      this.IsMaskVisible = isShow;
    }

    /// <summary>
    /// Покинуто представление.
    /// </summary>
    internal void OnNavigateFrom()
    {
      this._eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(this._eventTokenCurrentLayoutChanged);
      this._eventAggregator.GetEvent<ShowMask>().Unsubscribe(this._eventTokenShowMask);
      this._eventAggregator.GetEvent<LayerMaskChanged>().Unsubscribe(_eventTokenLayerMaskChanged);
      this._eventAggregator.GetEvent<FilterMaskChanged>().Unsubscribe(_eventTokenFilterMaskChanged);
    }

    /// <summary>
    /// Изменение значения IsMaskVisible.
    /// </summary>
    private void InvertMaskVisibility()
    {
      this.IsMaskVisible = !this.IsMaskVisible;
    }

    #endregion

    /// <summary>
    /// Raises CanExecuteChanged so that bound buttons query the mediator's can-execute functions
    /// again.
    /// </summary>
    private void UpdateBrushMenuAvalaibility()
    {
      FillMaskCommand.RaiseCanExecuteChanged();
      ClearMaskCommand.RaiseCanExecuteChanged();
      CopyMaskCommand.RaiseCanExecuteChanged();
      PasteMaskCommand.RaiseCanExecuteChanged();
      InvertMaskCommand.RaiseCanExecuteChanged();
    }
  }
}
