/*
 * Connects the blur-center tool to the filter engine. NavigateTo turns off the zoom and compare
 * toolbar actions and subscribes to the filter's mode-change and center-point events and to
 * render-manager image state. NavigateFrom undoes all of this. A mode change captures the filter
 * and its X and Y effects, then pushes their values out through SetCenterPointFromCore. Points
 * coming back from the view are written to those effects, either as previews or as committed
 * updates. The update methods rely on the filter and the effects captured by OnBlurFilterChanged,
 * so that event must arrive first.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Image;
using Common.Filters.Events;
using Common.Filters.Interfaces;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Prism.Events;
using System.Windows;

namespace Common.PlaceCenter.Models;

public class PlaceBlurCenterModel
{
    private readonly IRenderManager _renderManager;
    protected readonly IEventAggregator _eventAggregator;
    /// <summary>
    /// The last committed X/Y values. They are passed to SetEffectParameters as the prior state of
    /// every preview and commit.
    /// </summary>
    private Dictionary<IEffectDTO, double> _previousParameters;
    private bool _isInitialized;
    private IEffectDTO _x;
    private IEffectDTO _y;
    private IFilterDTO _filterDTO;
    private IFilterModel _filterModel;
    private Size _imagesGridSize;
    private SubscriptionToken _centerPointChangedSubscription;
    private SubscriptionToken _filterChangedSubscription;
    /// <summary>
    /// False only while a committed update is being applied. A center-point event raised during
    /// that call is then not sent back to the view.
    /// </summary>
    private bool _updateUINeeded = true;

    public PlaceBlurCenterModel(IRenderManager renderManager)
    {
        _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
        _eventAggregator = EventContainer.EventInstance.EventAggregator;
    }

    public event Action<Point> SetCenterPointFromCore;
    public event Action<Size> ImageSizeChanged;

    public void NavigateTo()
    {
        _eventAggregator.GetEvent<ZoomEnabled>().Publish(false);
        _eventAggregator.GetEvent<SplitCompareEnabled>().Publish(false);
        _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(false);

        _centerPointChangedSubscription =  _eventAggregator.GetEvent<FiltersEvents.BlurCenterPointChanged>().Subscribe(OnBlurCenterPointChanged);
        // Mode changes are delivered on the UI thread. Center-point changes use the default
        // publisher thread.
        _filterChangedSubscription = _eventAggregator.GetEvent<FiltersEvents.PlaceBlurCenterModeChanged>().Subscribe(OnBlurFilterChanged, ThreadOption.UIThread);

        _renderManager.ImageStateInfoChanged += OnImageStateInfoChanged;
    }

    public void NavigateFrom()
    {
        CleanBrush();
        _eventAggregator.GetEvent<ZoomEnabled>().Publish(true);
        _eventAggregator.GetEvent<SplitCompareEnabled>().Publish(true);
        _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);
        // Clearing the cached size makes the first image-state event after the next NavigateTo
        // raise ImageSizeChanged, even if the grid size is unchanged.
        _imagesGridSize = new Size();
        
        _renderManager.ImageStateInfoChanged -= OnImageStateInfoChanged;
        _eventAggregator.GetEvent<FiltersEvents.BlurCenterPointChanged>().Unsubscribe(_centerPointChangedSubscription);
        _eventAggregator.GetEvent<FiltersEvents.PlaceBlurCenterModeChanged>().Unsubscribe(_filterChangedSubscription);
    }

    private void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
    {
        // Only a changed grid size is forwarded, so repeated image-state events with the same size
        // raise nothing.
        if (imageStateInfo.ImagesGridSize == _imagesGridSize)
        {
            return;
        }

        _imagesGridSize = imageStateInfo.ImagesGridSize;
        RaiseImageSizeChanged();
    }

    private void OnBlurFilterChanged(FilterChangedParameters layerFilter)
    {
        _filterDTO = layerFilter.Filter.GetDTO();
        _filterModel = layerFilter.Filter;
        // The X and Y effects are found by parameter name and serve as the keys for every later
        // parameter dictionary.
        _x = _filterDTO.Effects.FirstOrDefault(effect => effect.ParamName == "X" );
        _y = _filterDTO.Effects.FirstOrDefault(effect => effect.ParamName == "Y" );

        InitBrush();
    }

    private void RaiseImageSizeChanged()
    {
        ImageSizeChanged?.Invoke(_imagesGridSize);
    }

    private void InitBrush()
    {
        _isInitialized = true;
        var x = _x.Value;
        var y = _y.Value;
        var center = new Point(x, y);
        // The initial center becomes the baseline that later previews and commits are measured
        // against.
        _previousParameters = GetEffectsParameters(center);
        SetCenterPointFromCore?.Invoke(center);
    }

    private void CleanBrush()
    {
        if (!_isInitialized)
        {
            return;
        }

        _isInitialized = false;
    }

    internal void PreviewUpdateCenterPoint(Point centerPoint)
    {
        var parameters = GetEffectsParameters(centerPoint);

        // The true flag marks a preview. The baseline is not replaced here, so every preview
        // during a drag is measured against the last commit.
        _filterModel.SetEffectParameters (parameters, _previousParameters, true);
    }

    internal void UpdateCenterPoint(Point centerPoint)
    {
        var par = GetEffectsParameters(centerPoint);

        // If the commit is cancelled, the baseline stays as it was and UI updates are allowed
        // again.
        try
        {
            _updateUINeeded = false;
            _filterModel.SetEffectParameters(par, _previousParameters, false);
            _updateUINeeded = true;
            _previousParameters = par;
        }
        catch (OperationCanceledException)
        {
            _updateUINeeded = true;
        }
    }

    private Dictionary<IEffectDTO, double> GetEffectsParameters(Point centerPoint)
    {
        // Keys are the effect DTO objects captured earlier, so X and Y must be distinct and
        // already looked up.
        Dictionary<IEffectDTO, double> parameters = new Dictionary<IEffectDTO, double>
        {
            { _x, centerPoint.X },
            { _y, centerPoint.Y }
        };
        return parameters;
    }

    /// <summary>
    /// Re-reads the DTO so the center reflects values changed outside this tool.
    /// </summary>
    private void OnBlurCenterPointChanged(FilterChangedParameters parameters)
    {
        if (_updateUINeeded)
        {
            _filterDTO = parameters.Filter.GetDTO();
            _x = _filterDTO.Effects.FirstOrDefault(effect => effect.ParamName == "X" );
            _y = _filterDTO.Effects.FirstOrDefault(effect => effect.ParamName == "Y" );
            var x = _x.Value;
            var y = _y.Value;
            var center = new Point(x, y);
            SetCenterPointFromCore?.Invoke(center);
        }
    }
}
