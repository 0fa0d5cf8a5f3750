/*
 * Holds the brush settings panel state and passes it to the brush model. The selected preset is a
 * clone of the last-used preset, or of a default preset on the first visit. Its settings are
 * re-sent to the model when the preset is replaced, when the preset raises its change events and
 * when the render scale changes. OnNavigateTo subscribes to document events and OnNavigateFrom
 * removes those subscriptions. Most members read SelectedOption or _document, which are only set
 * in OnNavigateTo when it gets a non-null document. Mask commands act on the current layout's ID
 * and then restart mask reception if the mask is visible.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common.Brush.Models;
using Common.Infrastructure.Enums.Cursors;
using static Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Extensions;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Modes;
using Common.MVVM;
using MiplWrapper;
using Prism.Commands;
using Prism.Events;
using Common.Localizer;
using Common.Core.DataModels.Parameters;

namespace Common.Brush.ViewModels
{
    public class BrushSettingsViewModel : ObservableItem
    {
        #region Fields

        /// <summary>
        /// Width threshold compared with AvailableWidth: the brush panel is hidden at 900 or less
        /// and shown above 900.
        /// </summary>
        private const int MinToolBarWidth = 900;
        private readonly IBrushModel _brushModel;
        private readonly IRenderManager _renderManager;
        private readonly IEventAggregator _eventAggregator;
        private BrushPresetViewModel _selectedOption;
        private IImageDocument _document;
        private SubscriptionToken _eventTokenCurrentLayoutChanged;
        private SubscriptionToken _eventTokenShowMask;
        private SubscriptionToken _eventTokenLayerMaskChanged;
        private SubscriptionToken _eventTokenFilterMaskChanged;
        private string _selectedLayoutName;
        private bool _isMaskVisible;
        private double _availableHeight;
        private double _availableWidth;
        private NavigationToViewEnum _currentMaskMode;
        private ICommonCommandMediatorContainer _mediatorContainer;
        private BrushSizeHelper _helper;
        /// <summary>
        /// Starts true, so the panel stays shown until SizeChangedCommand runs with a width of 900
        /// or less.
        /// </summary>
        private bool _isBrushPanelVisible = true;
        /// <summary>
        /// Saved by OnNavigateFrom; SelectBrushPreset clones it on the next visit, so the user's
        /// settings carry over between visits.
        /// </summary>
        private BrushPresetViewModel _lastSelectedPresetViewModel;

        // commands
        private DelegateCommand _clearMaskCommand;
        private DelegateCommand _invertMaskCommand;
        private DelegateCommand _fillMaskCommand;
        private DelegateCommand _copyMaskCommand;
        private DelegateCommand _doneCommand;
        private DelegateCommand _pasteMaskCommand;
        private DelegateCommand _sizeChangedCommand;
        private DelegateCommand _drawModeCommand;
        private DelegateCommand _eraseModeCommand;

        /// <summary>
        /// These three defaults build the preset only when no preset has been saved yet.
        /// </summary>
        private const int OpacityDefault = 50;
        private const int SizeDefault = 100;
        private const int SoftnessDefault = 100;

        #endregion

        #region Events

        /// <summary>
        /// Raised after mask reception stops on hiding, so listeners can redraw without the mask.
        /// </summary>
        public event Action UpdateMask;

        public event Action<bool> MaskVisibilityChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// The aggregator comes from the shared EventContainer, not from the constructor arguments.
        /// The BrushModeChanged subscription keeps IsDrawMode, IsEraseMode and the cursor hotspot
        /// in step when the mode changes from elsewhere, such as through ChangeBrushMode. Init must
        /// run here because several command getters read _mediatorContainer.
        /// </summary>
        public BrushSettingsViewModel(IBrushModel brushModel, IRenderManager renderManager)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _brushModel = brushModel.OrThrowIfNull(nameof(brushModel));
            _brushModel.BrushModeChanged += UpdateDrawMode;

            Init();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read through BrushPresetItems on every access; this class does not cache the list.
        /// </summary>
        public IList<BrushPresetViewModel> BrushItems => BrushPresetItems.GetPresetsViewModels();

        public BrushPresetViewModel SelectedOption
        {
            get => _selectedOption;
            // Brush settings go to the model only when SetProperty reports an actual change of the
            // reference.
            private set
            {
                if (SetProperty(ref _selectedOption, value))
                {
                    UpdateBrushSettings();
                }
            }
        }

        public NavigationToViewEnum CurrentMaskMode
        {
            get => _currentMaskMode;
            set => SetProperty(ref _currentMaskMode, value);
        }

        public string SelectedLayoutName
        {
            get => _selectedLayoutName;
            set => SetProperty(ref _selectedLayoutName, value);
        }

        /// <summary>
        /// This flag and IsEraseMode are computed from the model and have no backing field. Code
        /// that changes the mode must raise PropertyChanged for both itself.
        /// </summary>
        public bool IsDrawMode => _brushModel.SelectedBrushMode == BrushModeEnum.Draw;

        public bool IsEraseMode => _brushModel.SelectedBrushMode == BrushModeEnum.Erase;

        public bool IsBrushPanelVisible
        {
            get => _isBrushPanelVisible;
            private set => SetProperty(ref _isBrushPanelVisible, value);
        }

        public bool IsMaskVisible
        {
            get => _isMaskVisible;
            // Mask reception starts or stops only on a real change; setting the same value again
            // does nothing.
            set
            {
                if (SetProperty(ref _isMaskVisible, value))
                {
                    UpdateMaskVisibility(_isMaskVisible);
                }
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
                    RaisePropertyChanged(nameof(AvailableWidth));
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
                    RaisePropertyChanged(nameof(AvailableHeight));
                }
            }
        }

        public bool IsFeatherDensityVisible { get => true; }

        #endregion

        #region Commands

        /// <summary>
        /// The clear, invert and fill commands are created on first read and take their can-execute
        /// checks from the mediator container. This requires _mediatorContainer to be non-null.
        /// </summary>
        public DelegateCommand ClearMaskCommand => _clearMaskCommand ??=
            new DelegateCommand(ClearMaskExecute, _mediatorContainer.MaskCommands.ClearMask.FunctionCanExecute);

        public DelegateCommand InvertMaskCommand => _invertMaskCommand ??=
            new DelegateCommand(InvertMaskExecute, _mediatorContainer.MaskCommands.InvertMask.FunctionCanExecute);

        public DelegateCommand FillMaskCommand => _fillMaskCommand ??=
            new DelegateCommand(FillMaskExecute, _mediatorContainer.MaskCommands.FillMask.FunctionCanExecute);

        /// <summary>
        /// Copy availability is checked locally from the current layout's mask. OnLayoutChanged and
        /// UpdateBrushMenuAvailability refresh it.
        /// </summary>
        public DelegateCommand CopyMaskCommand => _copyMaskCommand ??= new DelegateCommand(CopyMaskExecute, CopyMaskCanExecute);

        public DelegateCommand PasteMaskCommand
            => _pasteMaskCommand ??= new DelegateCommand(PasteMaskExecute, _brushModel.CanPasteMask);

        /// <summary>
        /// A new command object is built on every read, unlike the cached commands above.
        /// </summary>
        public ICommand InvertMaskVisibilityCommand => new DelegateCommand(InvertMaskVisibility);

        public DelegateCommand DoneCommand => _doneCommand ??= new DelegateCommand(DoneCommandExecute);

        public DelegateCommand SizeChangedCommand => _sizeChangedCommand ??= new DelegateCommand(SizeChangedCommandExecute);

        public DelegateCommand DrawModeCommand => _drawModeCommand ??= new DelegateCommand(DrawModeExecute);

        public DelegateCommand EraseModeCommand => _eraseModeCommand ??= new DelegateCommand(EraseModeExecute);

        /// <summary>
        /// Both mode flags are raised because they come from the same model value. The hotspot call
        /// requires SelectedOption, which is set only after OnNavigateTo gets a document.
        /// </summary>
        private void DrawModeExecute()
        {
            _brushModel.SetBrushMode(BrushModeEnum.Draw);

            RaisePropertyChanged(nameof(IsDrawMode));
            RaisePropertyChanged(nameof(IsEraseMode));

            SelectedOption.RoundCursor.SetHotspot(GetCursorHotspot());
        }

        private void EraseModeExecute()
        {
            _brushModel.SetBrushMode(BrushModeEnum.Erase);

            RaisePropertyChanged(nameof(IsDrawMode));
            RaisePropertyChanged(nameof(IsEraseMode));

            SelectedOption.RoundCursor.SetHotspot(GetCursorHotspot());
        }

        /// <summary>
        /// Called after every mask edit; reception is restarted only while the mask is shown.
        /// </summary>
        public void RedrawMask()
        {
            if (IsMaskVisible)
            {
                _brushModel.StartReceiveMask();
            }
        }

        #endregion

        #region Private Mrthods

        /// <summary>
        /// Each assignment replaces whatever the shared mediator held before, so the last instance
        /// initialised owns these hotkeys. The softness commands get no can-execute check, because
        /// their limits are enforced inside the execute methods.
        /// </summary>
        private void Init()
        {
            _helper = new BrushSizeHelper();
            RaisePropertyChanged(nameof(IsFeatherDensityVisible));
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            if (_mediatorContainer != null)
            {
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

                _mediatorContainer.MaskCommands.SwitchMaskVisibility.ActionExecute = SwitchShowHideMaskExecute;
            }
        }

        private void SwitchShowHideMaskExecute()
        {
            IsMaskVisible = !IsMaskVisible;
        }

        private void ChangeBrushMode()
        {
            _brushModel.ChangeBrushMode();
        }

        private bool CanChangeBrushMode()
        {
            return _brushModel != null && _brushModel.CanSetBrushMode();
        }

        private void DecreaseBrushSize()
        {
            // Size changes in steps of 12 through the helper. The can-execute checks compare
            // against the helper's MinBrushSize and MaxBrushSize.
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
        /// Free-step size change, for callers that supply their own delta.
        /// </summary>
        internal void ChangeBrushSize(int delta)
        {
            SelectedOption.Size = _helper.ChangeBrushSize(SelectedOption.Size, delta);
        }

        /// <summary>
        /// Steps by 10, clamped at 0. For example, 7 becomes 0 and 55 becomes 45.
        /// </summary>
        private void DecreaseBrushSoftness()
        {
            if (SelectedOption.Softness <= 10)
            {
                SelectedOption.Softness = 0;
            }
            else
            {
                SelectedOption.Softness -= 10;
            }
        }

        /// <summary>
        /// Steps by 10, clamped at 100. For example, 95 becomes 100 and 40 becomes 50.
        /// </summary>
        private void IncreaseBrushSoftness()
        {
            if (SelectedOption.Softness >= 90)
            {
                SelectedOption.Softness = 100;
            }
            else
            {
                SelectedOption.Softness += 10;
            }
        }

        /// <summary>
        /// Steps by 1, clamped at 0. For example, 1 becomes 0 and 40 becomes 39.
        /// </summary>
        private void DecreaseBrushOpacity()
        {
            if (SelectedOption.Opacity <= 1)
            {
                SelectedOption.Opacity = 0;
            }
            else
            {
                SelectedOption.Opacity -= 1;
            }
        }

        private bool CanDecreaseBrushOpacity()
        {
            return SelectedOption.Opacity > 0;
        }

        /// <summary>
        /// Steps by 1, clamped at 100. For example, 99 becomes 100.
        /// </summary>
        private void IncreaseBrushOpacity()
        {
            if (SelectedOption.Opacity >= 99)
            {
                SelectedOption.Opacity = 100;
            }
            else
            {
                SelectedOption.Opacity += 1;
            }
        }

        private bool CanIncreaseBrushOpacity()
        {
            return SelectedOption.Opacity < 100;
        }

        /// <summary>
        /// A null layout clears the name. Copy availability depends on whether the new layout has a
        /// mask, so it is refreshed here.
        /// </summary>
        private void OnLayoutChanged(ILayout layout)
        {
            SelectedLayoutName = layout?.Name;
            CopyMaskCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Brush settings are converted with the render manager, so they are rebuilt after each
        /// scale change. A visible mask is then fetched again.
        /// </summary>
        private void OnScaleChanged(double obj)
        {
            UpdateBrushSettings();
            if (_isMaskVisible)
            {
                _brushModel.StartReceiveMask();
            }
        }

        /// <summary>
        /// Listeners are told of the new visibility before reception starts or stops. When hiding,
        /// UpdateMask fires only after reception has stopped.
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

        /// <summary>
        /// The panel works on a clone, so edits do not change the saved instance until
        /// OnNavigateFrom stores the clone. Assigning SelectedOption already pushes brush settings
        /// through its setter before these handlers are attached.
        /// </summary>
        private void SelectBrushPreset()
        {
            var presetViewModel = _lastSelectedPresetViewModel ?? new BrushPresetViewModel
            {
                Image = null,
                Opacity = OpacityDefault,
                Size = SizeDefault,
                Softness = SoftnessDefault
            };
            SelectedOption = (BrushPresetViewModel)presetViewModel.Clone();
            SelectedOption.BrushSettingsChanged += UpdateBrushSettings;
            SelectedOption.MaskSettingsChanged += UpdateMaskSettings;
        }

        private void UpdateBrushSettings()
        {
            var presetSetting = SelectedOption.Model.ToMiplType(_renderManager);
            _brushModel.SetBrushSettings(presetSetting);
        }

        private void UpdateMaskSettings()
        {
            // Mask settings need a target layout ID. Without a document or a current layout,
            // nothing is sent.
            if (_document?.CurrentLayout == null)
            {
                return;
            }

            var maskSetting = SelectedOption.Model.MaskToMiplType();
            _brushModel.SetMaskSettings(_document.CurrentLayout.ID, maskSetting);
        }

        private void RaiseUpdateMask()
        {
            UpdateMask?.Invoke();
        }

        private void RaiseMaskVisibilityChanged(bool maskVisibility)
        {
            MaskVisibilityChanged?.Invoke(maskVisibility);
        }

        #endregion

        #region NavigationModuleMethod

        /// <summary>
        /// The two mask-change subscriptions are made before the null check, so they exist even
        /// when document is null.
        /// </summary>
        internal void OnNavigateTo(IImageDocument document)
        {
            _eventTokenLayerMaskChanged = _eventAggregator.GetEvent<LayerMaskChanged>().Subscribe(
                parameters =>
            {
                UpdateBrushMenuAvailability();
            });

            _eventTokenFilterMaskChanged = _eventAggregator.GetEvent<FilterMaskChanged>().Subscribe(
                parameters =>
            {
                UpdateBrushMenuAvailability();
            });

            if (document == null)
            {
                return;
            }

            _document = document;
            // SetProperty only notifies on change, so passing through None forces a BrushSettings
            // notification even when the mode was already BrushSettings.
            CurrentMaskMode = NavigationToViewEnum.None;
            CurrentMaskMode = NavigationToViewEnum.BrushSettings;
            _renderManager.ScaleChanged += OnScaleChanged;

            // Must come before UpdateBrushSettings and the hotspot calls, which read
            // SelectedOption.
            SelectBrushPreset();

            _eventTokenCurrentLayoutChanged = _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnLayoutChanged);

            _eventTokenShowMask = _eventAggregator.GetEvent<ShowMask>().Subscribe(ShowMask);

            UpdateBrushSettings();
            // Called directly so the name and copy state match the current layout without waiting
            // for a CurrentLayoutChanged event.
            OnLayoutChanged(_document?.CurrentLayout);

            if (_isMaskVisible)
            {
                _brushModel.StartReceiveMask();
            }

            UpdateBrushMenuAvailability();
        }

        /// <summary>
        /// Re-queries all five mask commands after a layer or filter mask changes.
        /// </summary>
        private void UpdateBrushMenuAvailability()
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
        /// Removes the subscriptions made in OnNavigateTo, including the scale handler. It then
        /// keeps the edited preset so the next visit starts from it.
        /// </summary>
        internal void OnNavigateFrom()
        {

            _eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(_eventTokenCurrentLayoutChanged);
            _eventAggregator.GetEvent<LayerMaskChanged>().Unsubscribe(_eventTokenLayerMaskChanged);
            _eventAggregator.GetEvent<FilterMaskChanged>().Unsubscribe(_eventTokenFilterMaskChanged);
            _eventAggregator.GetEvent<ShowMask>().Unsubscribe(_eventTokenShowMask);

            _renderManager.ScaleChanged -= OnScaleChanged;

            _lastSelectedPresetViewModel = SelectedOption;
        }
        #endregion

        /// <summary>
        /// Обработка команды завершения рисования.
        /// </summary>
        private void DoneCommandExecute()
        {
            // The mediator's BrushDone hotkey is wired to this same method, so the hotkey and the
            // button take the same path.
            NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.Edit);
        }

        #region SizeChangedExecute

        /// <summary>
        /// Both checks use the same threshold with no gap between them. A width of 900 hides the
        /// panel and 901 shows it. Each flag change fires only when the state actually differs.
        /// </summary>
        private void SizeChangedCommandExecute()
        {
            if (AvailableWidth <= MinToolBarWidth && IsBrushPanelVisible)
            {
                IsBrushPanelVisible = false;
            }

            if (AvailableWidth > MinToolBarWidth && !IsBrushPanelVisible)
            {
                IsBrushPanelVisible = true;
            }
        }

        #endregion

        #region Modes

        private void UpdateDrawMode(BrushModeEnum brushMode)
        {
            RaisePropertyChanged(nameof(IsDrawMode));
            RaisePropertyChanged(nameof(IsEraseMode));

            SelectedOption?.RoundCursor.SetHotspot(GetCursorHotspot());
        }

        /// <summary>
        /// Draw mode gives CenterLeftAligned; any other mode gives CenterWithOffset.
        /// </summary>
        private HotspotType GetCursorHotspot()
        {
            return IsDrawMode ? HotspotType.CenterLeftAligned : HotspotType.CenterWithOffset;
        }

        #endregion

        #region Masks

        /// <summary>
        /// Each mask operation requires _document and its CurrentLayout to be non-null. Each
        /// targets the current layout's ID and ends with RedrawMask.
        /// </summary>
        private void ClearMaskExecute()
        {
            _brushModel.ClearMask(_document.CurrentLayout.ID);
            RedrawMask();
        }

        private void InvertMaskExecute()
        {
            _brushModel.InvertMask(_document.CurrentLayout.ID);
            RedrawMask();
        }

        private void FillMaskExecute()
        {
            _brushModel.FillMask(_document.CurrentLayout.ID);
            RedrawMask();
        }

        private void CopyMaskExecute()
        {
            _brushModel.CopyMask(_document.CurrentLayout.ID);
            RedrawMask();
        }

        private void PasteMaskExecute()
        {
            _brushModel.PasteMask(_document.CurrentLayout.ID);
            RedrawMask();
        }

        /// <summary>
        /// A missing document or layout yields false, so copying stays disabled.
        /// </summary>
        private bool CopyMaskCanExecute()
        {
            return _document?.CurrentLayout?.IsMaskExists ?? false;
        }

        #endregion
    }
}
