/*
 * Shows or hides the splitter text background depending on zoom. Whenever the render manager's
 * scale changes, the bindable flag is recomputed from its image state. The flag starts false and
 * stays false until the first scale change.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.MVVM;

namespace Common.GLImageView.ViewModels;

public class SplitCompareVisibilityViewModel : ObservableItem, ISplitCompareVisibilityViewModel
{
    private readonly IRenderManager _renderManager;
    private bool _splitterTextBackgroundIsVisible;

    #region Constructors
    public SplitCompareVisibilityViewModel(IRenderManager renderManager)
    {
        _renderManager = renderManager;

        // Subscribes to scale changes, so the render manager must already be assigned here.
        Init();
    }
    #endregion

    #region Public Members
    public bool SplitterTextBackgroundIsVisible
    {
        get => _splitterTextBackgroundIsVisible;
        set => SetProperty(ref _splitterTextBackgroundIsVisible, value);
    }
    #endregion

    #region Private Methods
    private void Init()
    {
        _renderManager.ScaleChanged += OnZoomScaleChanged;
    }

    private void OnZoomScaleChanged(double value)
    {
        // The event's value is ignored. The flag is true only while the current scale is larger
        // than the fit-to-screen scale.
        SplitterTextBackgroundIsVisible = _renderManager.ImageState.IsScaleBiggerThanFitToScreen();
    }
    #endregion
}
