/*
 * Adapts the shared brush model to IPaintBrushModel. It keeps the document it was last navigated
 * to, so that OnNavigateTo can navigate to it again. After each navigation to a non-null document
 * it raises ImageSizeChanged with that document's size. Mode changes raised by the base class
 * reach IPaintBrushModel subscribers with true as the second argument.
 */
using System;
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Models.Zoom.Points;
using Common.Core.Services;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Cursors;
using MiplWrapper;

namespace Common.Brush.Models;

/// <summary>
/// The brush model behind PaintBrushSettingsViewModel: BrushModel with the mode-change flag,
/// synchronous stroke start and the cursor hotspot of the current mode.
/// </summary>
public class PaintBrushModel : BrushModel, IPaintBrushModel
{
    /// <summary>
    /// Set by every NavigateTo, including to null. OnNavigateTo and GetImageSize read it.
    /// </summary>
    private IImageDocument _document;
    /// <summary>
    /// Backs the explicit IPaintBrushModel.BrushModeChanged event. The handler added in the
    /// constructor is the only place it is raised.
    /// </summary>
    private Action<BrushModeEnum, bool> _brushModeChanged;

    public PaintBrushModel(IRenderManager renderManager, ILayersManager layersManager, IBrushService brushService, IOperationManager operationManager)
        : base(renderManager, layersManager, brushService, operationManager)
    {
        // Every mode change asks the settings panel to refresh its cursor.
        BrushModeChanged += mode => _brushModeChanged?.Invoke(mode, true);
    }

    BrushModeEnum IPaintBrushModel.SelectedBrushMode => SelectedBrushMode;

    event Action<BrushModeEnum, bool> IPaintBrushModel.BrushModeChanged
    {
        add => _brushModeChanged += value;
        remove => _brushModeChanged -= value;
    }

    public event Action<Size> ImageSizeChanged;

    /// <summary>
    /// Hides the base NavigateTo rather than overriding it. A call made through a BrushModel
    /// reference skips this method and leaves _document unchanged.
    /// </summary>
    public new void NavigateTo(IImageDocument document)
    {
        _document = document;
        base.NavigateTo(document);
        // The size event runs only after base navigation. A null document raises nothing.
        if (document != null)
            ImageSizeChanged?.Invoke(GetImageSize());
    }

    public void OnNavigateTo()
    {
        NavigateTo(_document);
    }

    public void OnNavigateFrom(NavigationToViewEnum destinationMode)
    {
        NavigateFrom();
    }

    public Size GetImageSize()
    {
        // A null anywhere in the chain gives a 0 x 0 size.
        var size = _document?.ImageStorage?.ImageInfo?.ImageSize ?? System.Drawing.Size.Empty;
        return new Size(size.Width, size.Height);
    }

    public bool CanChangeBrushModeAndSoftness()
    {
        return CanSetBrushMode();
    }

    public void StartStroke()
    {
        // The returned task is discarded, so this returns before the stroke start completes.
        _ = StartStrokeAsync();
    }

    public void Stroke(ImagePoint point)
    {
        Stroke((Point)point);
    }

    /// <summary>
    /// Plus while painting, minus while erasing.
    /// </summary>
    public HotspotType GetCurrentCursorHotspot()
    {
        return SelectedBrushMode == BrushModeEnum.MIPL_BRUSH_MODE_ERASE ? HotspotType.Minus : HotspotType.Plus;
    }
}
