/*
 * Declares the paint brush model that the settings view model drives. It exposes and sets the
 * brush mode, takes brush settings, accepts stroke start, stop and point calls, and reports mode,
 * layout and image changes through events.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Brush;
using Common.Core.Models.Zoom.Points;
using Common.Infrastructure.Enums.Cursors;
using MiplWrapper;
using System;

namespace Common.Brush.Models;

public interface IPaintBrushModel : Common.Core.Interfaces.Brush.IBrushModel, INavigateAwareExtended
{
    BrushModeEnum SelectedBrushMode { get; }

    event Action<BrushModeEnum, bool> BrushModeChanged;
    event Action CurrentLayoutChanged;
    event Action<ImageVary> ImageCurrentChanged;
    event Action<ImageVary> PartImageCurrentChanged;

    /// <summary>
    /// The settings view model checks this before it enables the mode toggle and softness commands.
    /// </summary>
    bool CanChangeBrushModeAndSoftness();
    void ChangeBrushMode();

    void SetBrushMode(BrushModeEnum brushMode);
    void SetBrushSettings(BrushSettingWrapper brushSetting);

    void StartStroke();
    void StopStroke();

    void Stroke(ImagePoint point);

    HotspotType GetCurrentCursorHotspot();
}
