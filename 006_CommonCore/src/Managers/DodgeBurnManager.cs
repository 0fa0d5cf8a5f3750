/*
 * Brush manager that forwards each brush action to an injected brush service, passing the same
 * image document with every call. The document's processing manager is handed to the base brush
 * manager at construction. The brush controller is always created in DodgeBurn mode, and
 * multi-point strokes are replayed point by point through the single-point stroke call.
 */
using System.Linq;
using System.Threading.Tasks;
using Common.Core.DTO.Brush;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Zoom.Points;
using Common.Core.Operations.Brush;
using Common.Core.Services;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using MiplWrapper;

namespace Common.Core.Managers;

public class DodgeBurnManager : Operations.Brush.BaseBrushManager
{
    private readonly IBrushService _brushService;
    private readonly IImageDocument _document;

    /// <summary>
    /// The document is dereferenced here for its ProcessingManager, so a null document fails before
    /// any field is set.
    /// </summary>
    public DodgeBurnManager(IBrushService brushService, IImageDocument document) :
        base(document.ProcessingManager)
    {
        _brushService = brushService;
        _document = document;
    }

    public async Task UpdateLayerMaskAsync()
	{
        await Task.CompletedTask;
	}

    public void SetBrushMode(BrushModeEnum brushMode)
	{
        _brushService?.SetBrushMode(_document, brushMode);
	}

    public void Stroke(ImagePoint point)
    {
        _brushService?.Stroke(_document, point);
    }

    /// <summary>
    /// Saving is skipped when no service was provided, and the returned task is already complete
    /// once SaveBrush returns.
    /// </summary>
    public async Task SaveBrushAsync(string name)
	{
        if (_brushService != null)
            _brushService.SaveBrush(name, _document);
    }

    public void CreateMiplBrushController(ILayout brushLayout)
    {
        // The mode is fixed to DodgeBurn for the given layout; the final argument is always false
        // here.
        _brushService.CreateMiplBrushController(BrushServiceMode.DodgeBurn, _document, brushLayout, false);
    }

    public void FreeResources()
	{
        _brushService?.FreeResources(_document);
	}

    #region overrides

    public override void StartBrush()
    {
        _brushService.StartBrushAsync(_document);
    }

    public override void FinishBrush()
    {
        _brushService.FinishBrush(_document);
    }

    public override void SetBrushSetting(BrushSettingWrapper brushSetting)
    {
        _brushService?.SetBrushSetting(_document, brushSetting);
    }

    public override Task StrokeAsync(Stroke stroke)
    {
		// Points go one by one to Stroke(ImagePoint), so all work is done before the completed
		// task is returned.
		stroke.ForEachNullSafe(Stroke);
		return Task.CompletedTask;
    }

    public override void ClearMask()
    {
    }

    /// <summary>
    /// Yields the first DodgeBurn filter on the current layer, or null when the document is null or
    /// no such filter exists.
    /// </summary>
    private IFilterDTO? GetDodgeBurn()
	{
        return _document?.CurrentLayer.FiltersGroup.Filters.FirstOrDefault(filter => filter.FilterType == FilterType.DodgeBurn);
	}

    #endregion
}
