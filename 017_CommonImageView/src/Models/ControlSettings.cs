/*
 * A mutable settings object implementing IControlSettings that carries the view type, an optional
 * start zoom mode, compare and click flags, click callbacks and Point-based drawing callbacks,
 * with no logic of its own.
 */
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure.Enums;
using System;
using System.Windows;

namespace Common.ImageView.Models;

public class ControlSettings : IControlSettings
{
    public NavigationToViewEnum ControlType { get; set; }
    /// <summary>
    /// Nullable, so an unset start mode stays distinct from every enum value.
    /// </summary>
    public ZoomModeEnum? StartZoomMode { get; set; }
    public bool IsCanCompare { get; set; }
    public bool IsCanQuickCompare { get; set; }
    public bool IsShowProcessing { get; set; }
    public bool IsCanZoomOnClick { get; set; }
    public Action? DoubleClickAction { get; set; }
    public Action? SingleClickAction { get; set; }

    public CoordinateSystemEnum CoordinateSystem { get; set; }

    public Action<Point>? StartDraw { get; set; }
    public Action<Point>? Drawing { get; set; }
    public Action<Point>? Moving { get; set; }
    public Action? StopDraw { get; set; }
}
