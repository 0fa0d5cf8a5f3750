/*
 * Drives the paint brush settings panel: it holds the selected preset, keeps the brush model and
 * round cursor in step with it, and binds the shared size, softness, opacity and mode commands.
 * Navigating to the panel subscribes to brush mode and scale changes and fetches the preset for
 * the current filter from BrushPresetSaver. Navigating away unsubscribes and hands the preset back
 * for saving. Any change of the selected preset, of its settings or of the scale runs
 * UpdateBrushSettings. That method sets the cursor's softness and radius and converts the model
 * into MIPL settings for the brush model.
 */
using Common.Cursors.DynamicCursors;
using Common.Brush.Models;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Brush;
using Common.Core.Interfaces.Instruments;
using Common.Core.Models.Instruments.Settings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Cursors;
using Common.Infrastructure.Interfaces.Cursors;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Modes;
using Common.UI.ViewModels.BrushSettings;
using MiplWrapper;
using Prism.Commands;
using System;
using Unity;
using Analytics = Common.Web.Helpers.Analytics;

namespace Common.Brush.ViewModels;

public class PaintBrushSettingsViewModel : BaseBrushSettingsViewModel
{
    public event Action<BrushModeEnum> MaskModeChanged;

    private readonly ICurrentInstrumentStorage _instrumentStorage;
    private readonly IPaintBrushModel _brushModel;
    private readonly IRenderManager _renderManager;
    private readonly BrushPresetSaver _brushPresetSaver;

    private BrushPresetViewModel _selectedOption;

    private ICommonCommandMediatorContainer _mediatorContainer;
    private BrushSizeHelper _helper;
    private DelegateCommand _drawModeCommand;
    private DelegateCommand _eraseModeCommand;
    /// <summary>
    /// Keeps its previous value when no current instrument is set.
    /// </summary>
    private FilterType _currentFilterType;
    /// <summary>
    /// Updated only at the end of OnDrawModeChanged, so during UpdateSelectedOption it still holds
    /// the outgoing mode, which dodge and burn save under.
    /// </summary>
    private BrushModeEnum _currentBrushMode;

    public PaintBrushSettingsViewModel(
        IPaintBrushModel brushModel,
        IRenderManager renderManager,
        ICurrentInstrumentStorage instrumentStorage)
        : base(brushModel)
    {
        _instrumentStorage = instrumentStorage;
        _renderManager = renderManager;
        _brushModel = brushModel;
        _brushPresetSaver = new BrushPresetSaver(instrumentStorage);

        Init();
    }


    /// <summary>
    /// Assigning a different preset pushes its settings to the cursor and brush model at once.
    /// </summary>
    public BrushPresetViewModel SelectedOption
    {
        get => _selectedOption;
        private set
        {
            if (_selectedOption != value)
            {
                _selectedOption = value;
                RaisePropertyChanged();
                UpdateBrushSettings();
            }
        }
    }


    /// <summary>
    /// Shown instead of RoundCursor during free-form neon drawing; GetCursor makes the choice.
    /// </summary>
    private IDynamicCursor PenCursor { get; } = new PenCursor();

    public DynamicRoundCursor RoundCursor { get; } = new();

    public override void OnNavigateTo()
    {
        base.OnNavigateTo();

        _brushModel.BrushModeChanged += OnDrawModeChanged;
        _renderManager.ScaleChanged += OnScaleChanged;
        // Passes the stored mode as the new mode, so dodge and burn return that mode's entry
        // without saving anything.
        UpdateSelectedOption(_currentBrushMode);
    }

    public void UpdateSelectedOption(BrushModeEnum newBrushMode)
    {
        // Detach from the old preset first, so it stops driving the brush once it is replaced.
        // SelectedOption is still the old preset when it is handed to the saver below.
        UnsubscribeBrushPreset();

        UpdateCurrentFilterType();

        SelectedOption = _brushPresetSaver.GetCurrentPreset(_currentFilterType, SelectedOption, _currentBrushMode, newBrushMode);
        // SubscribeBrushPreset dereferences SelectedOption, so the saver must return a non-null
        // preset.
        SubscribeBrushPreset();

        // Runs even when the setter saw the same preset and skipped its own update.
        UpdateBrushSettings();
    }

    public BrushPresetViewModel GetDefaultSelectedOption()
    {
        return _brushPresetSaver.GetDefaultPreset();
    }

    public void SetSelectedOption(BrushPresetViewModel selectedOption)
    {
        UnsubscribeBrushPreset();
        SelectedOption = selectedOption;
        SubscribeBrushPreset();
    }

    public override void OnNavigateFrom()
    {
        base.OnNavigateFrom();

        _brushModel.BrushModeChanged -= OnDrawModeChanged;
        _renderManager.ScaleChanged -= OnScaleChanged;
        // IsMaskTab, set from outside, decides which magic light or neon slot receives the preset.
        _brushPresetSaver.SaveCurrentPreset(_currentFilterType, SelectedOption, _currentBrushMode, IsMaskTab);
    }

    #region Команды

    public DelegateCommand DrawModeCommand =>
        _drawModeCommand ?? (_drawModeCommand = new DelegateCommand(DrawModeExecute));

    public DelegateCommand EraseModeCommand =>
        _eraseModeCommand ?? (_eraseModeCommand = new DelegateCommand(EraseModeExecute));

    public bool IsDrawMode
    {
        get => _brushModel.SelectedBrushMode == BrushModeEnum.MIPL_BRUSH_MODE_DRAW;
    }

    public bool IsEraseMode
    {
        get => _brushModel.SelectedBrushMode == BrushModeEnum.MIPL_BRUSH_MODE_ERASE;
    }

    public bool IsMaskTab { get; set; }

    #endregion

    public override void RedrawMask()
    {
        if (IsMaskVisible)
            _brushModel.StartReceiveMask();
    }

    /// <summary>
    /// If no mediator container is registered, none of the commands are bound here. Both softness
    /// commands share one guard, while size and opacity have a separate guard for each direction.
    /// </summary>
    private void Init()
    {
        _helper = new BrushSizeHelper();

        _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
        if (_mediatorContainer != null)
        {
            _mediatorContainer.ModesCommands.DecreaseBrushSize.ActionExecute = DecreaseBrushSize;
            _mediatorContainer.ModesCommands.DecreaseBrushSize.FunctionCanExecute = CanDecreaseBrushSize;
            _mediatorContainer.ModesCommands.DecreaseBrushSoftness.ActionExecute = DecreaseBrushSoftness;
            _mediatorContainer.ModesCommands.DecreaseBrushSoftness.FunctionCanExecute = CanChangeBrushSoftness;
            _mediatorContainer.ModesCommands.DecreaseBrushOpacity.ActionExecute = DecreaseBrushOpacity;
            _mediatorContainer.ModesCommands.DecreaseBrushOpacity.FunctionCanExecute = CanDecreaseBrushOpacity;
            _mediatorContainer.ModesCommands.IncreaseBrushSize.ActionExecute = IncreaseBrushSize;
            _mediatorContainer.ModesCommands.IncreaseBrushSize.FunctionCanExecute = CanIncreaseBrushSize;
            _mediatorContainer.ModesCommands.IncreaseBrushSoftness.ActionExecute = IncreaseBrushSoftness;
            _mediatorContainer.ModesCommands.IncreaseBrushSoftness.FunctionCanExecute = CanChangeBrushSoftness;
            _mediatorContainer.ModesCommands.IncreaseBrushOpacity.ActionExecute = IncreaseBrushOpacity;
            _mediatorContainer.ModesCommands.IncreaseBrushOpacity.FunctionCanExecute = CanIncreaseBrushOpacity;
            _mediatorContainer.ModesCommands.ChangeBrushMode.ActionExecute = ChangeBrushMode;
            _mediatorContainer.ModesCommands.ChangeBrushMode.FunctionCanExecute = CanChangeBrushMode;
        }
    }

    #region Методы

    public void EraseModeExecute()
    {
        var brushMode = BrushModeEnum.MIPL_BRUSH_MODE_ERASE;
        SetBrushMode(brushMode);
    }

    internal IDynamicCursor GetCursor()
    {
        return IsFreeformDrawMode() ? PenCursor : RoundCursor;
    }

    private void DrawModeExecute()
    {
        var brushMode = BrushModeEnum.MIPL_BRUSH_MODE_DRAW;
        SetBrushMode(brushMode);
    }

    public void SetBrushMode(BrushModeEnum brushMode)
    {
        _brushModel.SetBrushMode(brushMode);
        // Listeners hear of the new mode only after the model has it.
        MaskModeChanged?.Invoke(brushMode);

        // Modes other than draw and erase send a null mode label.
        string mode = null;
        switch (brushMode)
        {
            case BrushModeEnum.MIPL_BRUSH_MODE_DRAW:
                mode = "Paint";
                break;
            case BrushModeEnum.MIPL_BRUSH_MODE_ERASE:
                mode = "Erase";
                break;
        }

        Analytics.Send(AnalyticsEventsEnum.MaskModeChange, Common.Enums.Analytics.AnalyticsEventCategory.MaskSections,
            mode);
    }

    private void ChangeBrushMode()
    {
        _brushModel.ChangeBrushMode();
    }

    private bool CanChangeBrushSoftness()
    {
        // Softness is locked for free-form neon in any brush mode, whereas size is locked only
        // while drawing free-form neon.
        return !IsFreeformNeon() && _brushModel is { } && _brushModel.CanChangeBrushModeAndSoftness();
    }

    private bool CanChangeBrushMode()
    {
        return _brushModel is { } && _brushModel.CanChangeBrushModeAndSoftness();
    }

    private void DecreaseBrushSize()
    {
        // Size moves in steps of 12 through BrushSizeHelper, which also supplies the bounds that
        // the size guards check.
        SelectedOption.Size = _helper.DecreaseBrushSize(SelectedOption.Size, 12);
    }

    private void UpdateCurrentFilterType()
    {
        if (_instrumentStorage.CurrentInstrument != null)
        {
            _currentFilterType = _instrumentStorage.CurrentInstrument.FilterType;
        }
    }

    private bool CanDecreaseBrushSize()
    {
        return !IsFreeformDrawMode() && SelectedOption.Size > _helper.MinBrushSize;
    }

    private void IncreaseBrushSize()
    {
        SelectedOption.Size = _helper.IncreaseBrushSize(SelectedOption.Size, 12);
    }

    private bool CanIncreaseBrushSize()
    {
        return !IsFreeformDrawMode() && SelectedOption.Size < _helper.MaxBrushSize;
    }

    internal void ChangeBrushSize(int delta)
    {
        SelectedOption.Size = _helper.ChangeBrushSize(SelectedOption.Size, delta);
    }

    private void DecreaseBrushSoftness()
    {
        // Steps of 10 clamped to 0..100: 7 goes to 0, 50 goes to 40, and increasing 95 gives 100.
        if (SelectedOption.Softness <= 10)
        {
            SelectedOption.Softness = 0;
        }
        else
            SelectedOption.Softness -= 10;
    }

    private void IncreaseBrushSoftness()
    {
        if (SelectedOption.Softness >= 90)
        {
            SelectedOption.Softness = 100;
        }
        else
            SelectedOption.Softness += 10;
    }

    private void DecreaseBrushOpacity()
    {
        // Opacity moves by 1 within 0..100, so decreasing 1 gives 0 and increasing 99 gives 100.
        if (SelectedOption.Opacity <= 1)
        {
            SelectedOption.Opacity = 0;
        }
        else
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

    private void OnScaleChanged(double obj)
    {
        // ToMiplType receives the render manager, so the settings are rebuilt whenever the scale
        // changes, and a visible mask is requested again.
        UpdateBrushSettings();
        if (IsMaskVisible)
            _brushModel.StartReceiveMask();
    }

    private void SubscribeBrushPreset()
    {
        // Must be paired with UnsubscribeBrushPreset on the same preset; otherwise one preset
        // would push each update more than once.
        SelectedOption.BrushSettingsChanged += UpdateBrushSettings;
    }

    private void UnsubscribeBrushPreset()
    {
        if (SelectedOption != null)
            SelectedOption.BrushSettingsChanged -= UpdateBrushSettings;
    }

    private void UpdateBrushSettings()
    {
        // Requires a selected preset. The cursor is updated before the MIPL settings are built and
        // sent.
        RoundCursor.SetSoftness(SelectedOption.Softness);
        RoundCursor.SetRadius(SelectedOption.Size);

        BrushSettingWrapper settings = SelectedOption.Model.ToMiplType(_renderManager);
        _brushModel.SetBrushSettings(settings);
    }

    private void OnDrawModeChanged(BrushModeEnum brushMode, bool updateCursor)
    {
        // The preset is swapped before _currentBrushMode changes, so dodge and burn can file the
        // old preset under the old mode.
        UpdateSelectedOption(brushMode);
        RaisePropertyChanged(nameof(IsDrawMode));
        RaisePropertyChanged(nameof(IsEraseMode));
        RoundCursor.SetHotspot(GetCursorHotspot());
        _currentBrushMode = brushMode;
    }

    private HotspotType GetCursorHotspot()
    {
        return _brushModel.GetCurrentCursorHotspot();
    }

    private bool IsFreeformNeon()
    {
        var currentInstrument = _instrumentStorage?.CurrentInstrument;
        if (currentInstrument != null && currentInstrument.FilterType == FilterType.NeonGlow)
        {
            if (currentInstrument.BrushSettings is NewNeonGlowBrushSettings neonSettings)
            {
                // Free-form neon applies only outside the mask tab, and only when the effect mask
                // is set to the free neon ID.
                return neonSettings.EffectMaskID == neonSettings.FreeNeonMaskEffectID && !currentInstrument.IsMaskTab;
            }
        }
        return false;
    }

    private bool IsFreeformDrawMode()
    {
        return IsFreeformNeon() && IsDrawMode;
    }

    #endregion
}
