/*
 * Backs the brush toolbar of an image editor: it keeps a copied brush preset, turns its values
 * into brush and mask settings on the BrushModel, and runs mask commands on the document's current
 * layout. The constructor wires the model and the shared command mediator, so keyboard or menu
 * shortcuts change size, softness, opacity and mode through this class. OnNavigateTo stores the
 * document and subscribes to layout, mask, show-mask and render-scale events. OnNavigateFrom
 * removes those subscriptions, so each call to OnNavigateTo should be matched by one call to
 * OnNavigateFrom. Mask visibility decides whether the model keeps receiving mask updates, and
 * listeners are told through the two public events.
 */
using Common.Brush.Models;
using Common.Core.DataModels.Parameters;
using static Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Cursors.Enums;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Modes;
using Common.MVVM;
using MiplWrapper;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Common.Brush.ViewModels
{
	public class ToolBarViewModel : ObservableItem
	{
        /// <summary>
        /// Raised after the mask is hidden and mask reception has stopped, so listeners can refresh
        /// what they show.
        /// </summary>
        public event Action UpdateMask;
        /// <summary>
        /// Raised with the new visibility before mask reception is started or stopped.
        /// </summary>
        public event Action<bool> MaskVisibilityChanged;

        private readonly IEventAggregator _eventAggregator;
        private BrushPresetViewModel _selectedOption;
		private BrushModel _brushModel;
		private IImageDocument _document;
		private IRenderManager _renderManager;
		private SubscriptionToken _eventTokenCurrentLayoutChanged;
		private SubscriptionToken _eventTokenShowMask;
        private SubscriptionToken _eventTokenLayerMaskChanged;
        private SubscriptionToken _eventTokenFilterMaskChanged;
        private string _selectedLayoutName;
		private bool _isEraseMode;
		private bool _isMaskVisible;
		private double _availableHeight;
		private double _availableWidth;
        private NavigationToViewEnum _currentMaskMode;
        private ICommonCommandMediatorContainer _mediatorContainer;
        private BrushSizeHelper _helper;
        private DelegateCommand _clearMaskCommand;
        private DelegateCommand _invertMaskCommand;
        private DelegateCommand _fillMaskCommand;
        private DelegateCommand _copyMaskCommand;
        private DelegateCommand _doneCommand;
        private DelegateCommand _pasteMaskCommand;
        private DelegateCommand _sizeChangedCommand;
        private DelegateCommand _drawModeCommand;
        private DelegateCommand _eraseModeCommand;
        private HotspotType _cursorHotspot;

        private bool _isDrawMode = true;
        private bool _isBrushPanelVisible = true;
        /// <summary>
        /// Width threshold for SizeChangedCommandExecute: at or below this value the brush panel is
        /// hidden.
        /// </summary>
        private int MinToolBarWidth { get; } = 900;

		/// <summary>
		/// _renderManager and _brushModel must be assigned before Init. Init selects a preset, and
		/// that runs UpdateBrushSettings, which uses both fields.
		/// </summary>
		public ToolBarViewModel(BrushModel brushModel, IRenderManager renderManager)
		{
			_eventAggregator = EventContainer.EventInstance.EventAggregator;
			_renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _brushModel = brushModel.OrThrowIfNull(nameof(brushModel));
            _brushModel.BrushModeChanged += UpdateDrawMode;
            Init();
        }

		/// <summary>
		/// Builds a new list from BrushPresetItems on every read.
		/// </summary>
		public IList<BrushPresetViewModel> BrushItems => BrushPresetItems.GetPresetsViewModels();

		public BrushPresetViewModel SelectedOption
		{
			get => _selectedOption;
			// Changing the option pushes its settings to the brush model at once. A value equal to
			// the current one is ignored, so nothing is pushed again.
			private set
			{
				if (_selectedOption == value)
				{
					return;
				}

				_selectedOption = value;
				RaisePropertyChanged("SelectedOption");
				UpdateBrushSettings();
			}
		}

		public NavigationToViewEnum CurrentMaskMode
		{
			get => _currentMaskMode;
			// Raises a notification on every set, even when the value is unchanged. OnNavigateTo
			// depends on this.
			set
			{
				_currentMaskMode = value;
				RaisePropertyChanged("CurrentMaskMode");
			}
		}

		public string SelectedLayoutName
		{
			get => _selectedLayoutName;
			set
			{
				_selectedLayoutName = value;
				RaisePropertyChanged("SelectedLayoutName");
			}
		}

		/// <summary>
		/// Both mode flags are read from the model and have no backing field. UpdateDrawMode and
		/// the mode commands raise their notifications.
		/// </summary>
		public bool IsDrawMode => _brushModel.SelectedBrushMode == BrushModeEnum.Draw;

        public bool IsEraseMode => _brushModel.SelectedBrushMode == BrushModeEnum.Erase;

        public bool IsBrushPanelVisible
        {
            get => _isBrushPanelVisible;
            private set
            {
                _isBrushPanelVisible = value;
                RaisePropertyChanged("IsBrushPanelVisible");
            }
        }

		public bool IsMaskVisible
		{
			get => _isMaskVisible;
			// Only a real change reaches UpdateMaskVisibility, so setting the same value twice
			// does not restart or stop mask reception.
			set
			{
				if (value == _isMaskVisible)
				{
					return;
				}

				_isMaskVisible = value;
				UpdateMaskVisibility(_isMaskVisible);
				RaisePropertyChanged("IsMaskVisible");
			}
		}

		public double AvailableWidth
		{
			get => _availableWidth;
			set
			{
				if (_availableWidth != value)
				{
					_availableWidth = value;
					RaisePropertyChanged("AvailableWidth");
				}
			}
		}

		public double AvailableHeight
		{
			get => _availableHeight;
			set
			{
				if (_availableHeight != value)
				{
					_availableHeight = value;
					RaisePropertyChanged("AvailableHeight");
				}
			}
		}

        /// <summary>
        /// Derived from the draw mode on each read. It is refreshed wherever IsDrawMode is raised.
        /// </summary>
        public HotspotType CursorHotspot
        {
            get => GetCursorHotspot();
        }

        public bool IsFeatherDensityVisible => ApplicationHelper.IsEnabled(PermissionEnum.FeatherDensity);

        /// <summary>
        /// A new command object is built on each read. The chosen preset is passed to
        /// SelectBrushPreset, which keeps a clone of it.
        /// </summary>
        public ICommand SelectedItemChangedCommand => new DelegateCommand<BrushPresetViewModel>(newSelection =>
        {
            SelectBrushPreset(newSelection);
        });

        #region MaskMenuCommands

        /// <summary>
        /// The mask commands are created on first read. Their CanExecute delegates come from
        /// _mediatorContainer, which Init sets in the constructor. Their actions use
        /// _document.CurrentLayout, so they rely on OnNavigateTo having stored a document.
        /// </summary>
        public DelegateCommand ClearMaskCommand => _clearMaskCommand ?? (_clearMaskCommand = new DelegateCommand(() =>
        {
            _brushModel.ClearMask(_document.CurrentLayout.ID);
            RedrawMask();
        }, _mediatorContainer.MaskCommands.ClearMask.FunctionCanExecute));

        public DelegateCommand InvertMaskCommand => _invertMaskCommand ?? (_invertMaskCommand = new DelegateCommand(() =>
        {
            _brushModel.InvertMask(_document.CurrentLayout.ID);
            RedrawMask();
        }, _mediatorContainer.MaskCommands.InvertMask.FunctionCanExecute));

        public DelegateCommand FillMaskCommand => _fillMaskCommand ?? (_fillMaskCommand = new DelegateCommand(() =>
        {
            _brushModel.FillMask(_document.CurrentLayout.ID);
            RedrawMask();
        }, _mediatorContainer.MaskCommands.FillMask.FunctionCanExecute));

        /// <summary>
        /// Copy is allowed only when the current layout has a mask (IsCanMaskCommandExecute).
        /// OnLayoutChanged re-evaluates this whenever the layout changes.
        /// </summary>
        public DelegateCommand CopyMaskCommand => _copyMaskCommand ?? (_copyMaskCommand = new DelegateCommand(() =>
        {
            _brushModel.CopyMask(_document.CurrentLayout.ID);
            RedrawMask();
        }, IsCanMaskCommandExecute));

        /// <summary>
        /// Whether paste can run is decided by the model through CanPasteMask.
        /// </summary>
        public DelegateCommand PasteMaskCommand => _pasteMaskCommand ?? (_pasteMaskCommand = new DelegateCommand(() =>
        {
            _brushModel.PasteMask(_document.CurrentLayout.ID);
            RedrawMask();
        }, _brushModel.CanPasteMask));

        public ICommand InvertMaskVisibilityCommand => new DelegateCommand(InvertMaskVisibility);

        #endregion

        #region BrushCommands

        public DelegateCommand DoneCommand => _doneCommand ?? (_doneCommand = new DelegateCommand(DoneCommandExecute));

		public DelegateCommand SizeChangedCommand => _sizeChangedCommand ?? (_sizeChangedCommand = new DelegateCommand(SizeChangedCommandExecute));

        public DelegateCommand DrawModeCommand => _drawModeCommand ?? (_drawModeCommand = new DelegateCommand(DrawModeExecute));

        public DelegateCommand EraseModeCommand => _eraseModeCommand ?? (_eraseModeCommand = new DelegateCommand(EraseModeExecute));

        /// <summary>
        /// Both mode commands set the mode on the model and then refresh the two mode flags and the
        /// cursor hotspot, because those values have no backing state here.
        /// </summary>
        private void DrawModeExecute()
        {
            _brushModel.SetBrushMode(BrushModeEnum.Draw);
            RaisePropertyChanged("IsDrawMode");
            RaisePropertyChanged("IsEraseMode");
            RaisePropertyChanged("CursorHotspot");
        }

        private void EraseModeExecute()
        {
            _brushModel.SetBrushMode(BrushModeEnum.Erase);
            RaisePropertyChanged("IsDrawMode");
            RaisePropertyChanged("IsEraseMode");
            RaisePropertyChanged("CursorHotspot");
        }
        
        #endregion

        /// <summary>
        /// Called after a mask edit. It restarts mask reception only while the mask is shown, so a
        /// hidden mask is not refreshed.
        /// </summary>
        public void RedrawMask()
        {
            if (IsMaskVisible)
            {
                _brushModel.StartReceiveMask();
            }
        }

        private void Init()
		{
			_helper = new BrushSizeHelper();
            
            // Starts with a default preset (opacity 50, size 100, softness 100). SelectedOption is
            // set before the mediator is fetched, because UpdateBrushSettings only needs the
            // render manager and the model.
            SelectBrushPreset(new BrushPresetViewModel
            {
                Image = null,
                Opacity = 50,
                Size = 100,
                Softness = 100
            });
            RaisePropertyChanged(nameof(IsFeatherDensityVisible));

            // Connects the shared mediator commands to this instance's handlers. Softness increase
            // and decrease get no CanExecute here; the other size and opacity commands do.
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            _mediatorContainer.ModesCommands.DecreaseBrushSize.ActionExecute = DecreaseBrushSize;
            _mediatorContainer.ModesCommands.DecreaseBrushSize.FunctionCanExecute = CanDecreaseBrushSize;
            _mediatorContainer.ModesCommands.DecreaseBrushSoftness.ActionExecute = DecreaseBrushSoftness;
            _mediatorContainer.ModesCommands.DecreaseBrushOpacity.ActionExecute = DecreaseBrushOpacity;
            _mediatorContainer.ModesCommands.DecreaseBrushOpacity.FunctionCanExecute = CanDecreaseBrushOpacity;
            _mediatorContainer.ModesCommands.IncreaseBrushSize.ActionExecute = IncreaseBrushSize;
            _mediatorContainer.ModesCommands.IncreaseBrushSize.FunctionCanExecute = CanIncreaseBrushSize;
            _mediatorContainer.ModesCommands.IncreaseBrushSoftness.ActionExecute = IncreaseBrushSoftness;
            _mediatorContainer.ModesCommands.IncreaseBrushOpacity.ActionExecute = IncreaseBrushOpacity;
            _mediatorContainer.ModesCommands.IncreaseBrushOpacity.FunctionCanExecute = CanIncreaseBrushOpacity;
            _mediatorContainer.ModesCommands.ChangeBrushMode.ActionExecute = ChangeBrushMode;
            _mediatorContainer.ModesCommands.ChangeBrushMode.FunctionCanExecute = CanChangeBrushMode;
            _mediatorContainer.ModesCommands.BrushDone.ActionExecute = DoneCommandExecute;

            _mediatorContainer.MaskCommands.SwitchMaskVisibility.ActionExecute = SwtichShowHideMaskExecute;
        }

        private void SwtichShowHideMaskExecute()
        {
            IsMaskVisible = !IsMaskVisible;
        }

        private void ChangeBrushMode()
        {
            _brushModel.ChangeBrushMode();
        }

        private bool CanChangeBrushMode()
        {
            // Returns false when there is no model instead of calling it.
            return _brushModel != null ? _brushModel.CanSetBrushMode() : false;
        }

        private void DecreaseBrushSize()
        {
            // Size moves in steps of 12 through BrushSizeHelper. The CanExecute checks below
            // compare against the helper's MinBrushSize and MaxBrushSize.
            SelectedOption.Size = _helper.DecreaseBrushSize(SelectedOption.Size, 12);
        }

        private bool CanDecreaseBrushSize()
        {
            return SelectedOption.Size > _helper.MinBrushSize;
        }

        private void IncreaseBrushSize()
        {
            SelectedOption.Size = _helper.IncreaseBrushSize(SelectedOption.Size, 12);
        }

        private bool CanIncreaseBrushSize()
        {
            return SelectedOption.Size < _helper.MaxBrushSize;
        }

        /// <summary>
        /// Changes size by an arbitrary delta from the caller, using the helper's rules instead of
        /// the fixed step of 12.
        /// </summary>
        internal void ChangeBrushSize(int delta)
        {
            SelectedOption.Size = _helper.ChangeBrushSize(SelectedOption.Size, delta);
        }

        private void DecreaseBrushSoftness()
        {
            // Softness moves in steps of 10 and is clamped to 0..100. For example, 15 becomes 5, 8
            // becomes 0, and 95 becomes 100 on increase.
            if (SelectedOption.Softness <= 10)
            {
                SelectedOption.Softness = 0;
                return;
            }

            SelectedOption.Softness -= 10;
        }

        private void IncreaseBrushSoftness()
        {
            if (SelectedOption.Softness >= 90)
            {
                SelectedOption.Softness = 100;
                return;
            }

            SelectedOption.Softness += 10;
        }

        private void DecreaseBrushOpacity()
        {
            // Opacity moves in steps of 1 and is clamped to 0..100. For example, 1 becomes 0 on
            // decrease, and 99 becomes 100 on increase.
            if (SelectedOption.Opacity <= 1)
            {
                SelectedOption.Opacity = 0;
                return;
            }

            SelectedOption.Opacity -= 1;
        }

        private bool CanDecreaseBrushOpacity()
        {
            return SelectedOption.Opacity > 0;
        }

        private void IncreaseBrushOpacity()
        {
            if (SelectedOption.Opacity >= 99)
            {
                SelectedOption.Opacity = 100;
                return;
            }

            SelectedOption.Opacity += 1;
        }

        private bool CanIncreaseBrushOpacity()
        {
            return SelectedOption.Opacity < 100;
        }

        /// <summary>
        /// The layout may be null, which leaves the name null. Copy availability depends on the
        /// current layout's mask, so it is re-evaluated here.
        /// </summary>
        private void OnLayoutChanged(ILayout layout)
		{
			SelectedLayoutName = layout?.Name;
			CopyMaskCommand.RaiseCanExecuteChanged();
        }

		private void OnScaleChanged(double obj)
		{
			// The brush settings are converted using the render manager, so they are rebuilt when
			// the scale changes. A visible mask is then requested again.
			UpdateBrushSettings();

			if (_isMaskVisible)
			{
				_brushModel.StartReceiveMask();
			}
		}

		/// <summary>
		/// Does nothing without a model. Listeners hear about the change before the model starts or
		/// stops sending mask data. On hide, UpdateMask follows the stop so consumers can clear the
		/// mask.
		/// </summary>
		private void UpdateMaskVisibility(bool maskVisibility)
		{
			if (_brushModel == null)
			{
				return;
			}

			RaiseMaskVisibilityChanged(maskVisibility);

			if (maskVisibility)
			{
				_brushModel.StartReceiveMask();				
			}
			else
			{
				_brushModel.StopReceiveMask();
				RaiseUpdateMask();
			}
        }

		private void SelectBrushPreset(BrushPresetViewModel newSelection)
		{
			// Keeps a clone rather than the given instance, so edits change only the copy. The
			// handlers are attached to that copy, so later edits to its values flow to the model.
			SelectedOption = newSelection.Clone() as BrushPresetViewModel;
			SelectedOption.BrushSettingsChanged += UpdateBrushSettings;
            SelectedOption.MaskSettingsChanged += UpdateMaskSettings;
		}

		private void UpdateBrushSettings()
		{
			// Converts the preset model into the native brush settings using the render manager,
			// then hands them to the brush model.
			var settings = SelectedOption.Model.ToMiplType(_renderManager);
			_brushModel.SetBrushSettings(settings);
		}

        private void UpdateMaskSettings()
        {
            // Mask settings belong to a layout, so nothing is sent until a document with a current
            // layout is present.
            if (_document == null || _document.CurrentLayout == null)
            {
                return;
            }

            var maskSettings = SelectedOption.Model.MaskToMiplType();
            _brushModel.SetMaskSettings(_document.CurrentLayout.ID, maskSettings);
        }

        private void RaiseUpdateMask() => UpdateMask?.Invoke();

		private void RaiseMaskVisibilityChanged(bool maskVisibility) => MaskVisibilityChanged?.Invoke(maskVisibility);

		internal void OnNavigateTo(IImageDocument document)
        {
            // These two subscriptions are made even when document is null. OnNavigateFrom removes
            // them.
            _eventTokenLayerMaskChanged = _eventAggregator.GetEvent<LayerMaskChanged>().Subscribe((parameters) =>
            {
                UpdateBrushMenuAvalaibility();
            });

            _eventTokenFilterMaskChanged = _eventAggregator.GetEvent<FilterMaskChanged>().Subscribe((parameters) =>
            {
                UpdateBrushMenuAvalaibility();
            });

            if (document == null)
			{
				return;
			}

			_document = document;

			// Setting Empty and then BrushToolbar makes bindings see a real transition into
			// BrushToolbar, even if that was already the value.
			CurrentMaskMode = NavigationToViewEnum.Empty;
			CurrentMaskMode = NavigationToViewEnum.BrushToolbar;
			_renderManager.ScaleChanged += OnScaleChanged;

			_eventTokenCurrentLayoutChanged = _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnLayoutChanged);
			_eventTokenShowMask = _eventAggregator.GetEvent<ShowMask>().Subscribe(ShowMask);

			// Pushes the current brush settings and the first layout's name and copy state right
			// away, instead of waiting for the first event.
			UpdateBrushSettings();
			OnLayoutChanged(_document?.CurrentLayout);//first layout
			if (IsMaskVisible)
			{
				_brushModel.StartReceiveMask();
			}

			UpdateBrushMenuAvalaibility();
        }

        /// <summary>
        /// Makes bound UI re-query CanExecute for all five mask commands after a mask or layout
        /// change.
        /// </summary>
        private void UpdateBrushMenuAvalaibility()
        {
            FillMaskCommand.RaiseCanExecuteChanged();
            ClearMaskCommand.RaiseCanExecuteChanged();
            CopyMaskCommand.RaiseCanExecuteChanged();
            PasteMaskCommand.RaiseCanExecuteChanged();
            InvertMaskCommand.RaiseCanExecuteChanged();
        }

		private void ShowMask(bool isShow)
		{
			IsMaskVisible = isShow;
		}

		private void InvertMaskVisibility()
		{
			IsMaskVisible = !IsMaskVisible;
		}

		/// <summary>
		/// Reverses every subscription made in OnNavigateTo, including the scale handler, so a view
		/// that is not shown gets no events.
		/// </summary>
		internal void OnNavigateFrom()
		{
			_eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(_eventTokenCurrentLayoutChanged);
            _eventAggregator.GetEvent<LayerMaskChanged>().Unsubscribe(_eventTokenLayerMaskChanged);
            _eventAggregator.GetEvent<FilterMaskChanged>().Unsubscribe(_eventTokenFilterMaskChanged);
            _eventAggregator.GetEvent<ShowMask>().Unsubscribe(_eventTokenShowMask);
			_renderManager.ScaleChanged -= OnScaleChanged;      
        }

		private void DoneCommandExecute()
		{
			// Leaves the brush tool by asking the navigation manager to show the done toolbar.
			NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.DoneToolbar);
        }

		private void SizeChangedCommandExecute()
		{
			// Changes the visibility only when it crosses the threshold. For example, width 900
			// hides the panel, and 901 shows it again.
			if(AvailableWidth <= MinToolBarWidth && IsBrushPanelVisible)
			{
				IsBrushPanelVisible = false;
			}

			if (AvailableWidth > MinToolBarWidth && !IsBrushPanelVisible)
			{
				IsBrushPanelVisible = true;
			}
		}

        /// <summary>
        /// Handler for the model's BrushModeChanged. The mode can change outside this class, for
        /// example through the mediator's ChangeBrushMode, so the bindings are refreshed here.
        /// </summary>
        private void UpdateDrawMode(BrushModeEnum brushMode)
        {
            RaisePropertyChanged("IsDrawMode");
            RaisePropertyChanged("IsEraseMode");
            RaisePropertyChanged("CursorHotspot");
        }

        private HotspotType GetCursorHotspot()
        {
            // Draw mode uses a top-left hotspot; erase mode uses the erase hotspot.
            return IsDrawMode ? HotspotType.TopLeft : HotspotType.ModesErase;
        }

        private bool IsCanMaskCommandExecute()
        {
            // False when there is no document, no current layout, or no mask on that layout.
            return _document?.CurrentLayout?.Mask != null;
        }
    }
}
