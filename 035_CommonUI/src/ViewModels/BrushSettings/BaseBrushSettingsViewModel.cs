using Common.Core.Interfaces.Brush;
using Common.MVVM;

namespace Common.UI.ViewModels.BrushSettings;

/// <summary>
/// Common part of the mask tool settings: shows or hides the mask of the tool's model and redraws
/// it on request.
/// </summary>
public abstract class BaseBrushSettingsViewModel : ObservableItem
{
    private readonly IBrushModel _brushModel;
    private bool _isMaskVisible;

    protected BaseBrushSettingsViewModel(IBrushModel brushModel)
    {
        _brushModel = brushModel;
    }

    /// <summary>
    /// While visible, the model receives the mask.
    /// </summary>
    public bool IsMaskVisible
    {
        get => _isMaskVisible;
        set
        {
            if (_isMaskVisible == value)
                return;

            _isMaskVisible = value;
            if (value)
                _brushModel.StartReceiveMask();
            else
                _brushModel.StopReceiveMask();
            RaisePropertyChanged();
        }
    }

    public virtual void OnNavigateTo()
    {
    }

    public virtual void OnNavigateFrom()
    {
    }

    /// <summary>
    /// Receives the mask again from scratch; does nothing while it is hidden.
    /// </summary>
    public virtual void RedrawMask()
    {
        if (IsMaskVisible)
        {
            _brushModel.StopReceiveMask();
            _brushModel.StartReceiveMask();
        }
    }
}
