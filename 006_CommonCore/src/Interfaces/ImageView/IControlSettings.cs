/*
 * Settings an image control loads: its type, a nullable start zoom mode, compare, processing and
 * zoom-on-click switches, and the coordinate system. It also holds callbacks for clicks, drawing
 * and moving, and the drawing and moving callbacks take a Point.
 */
using System;
using System.Windows;
using Common.Core.DataModels;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.ImageView
{
	public interface IControlSettings
	{
		NavigationToViewEnum ControlType { get; set; }
		ZoomModeEnum? StartZoomMode { get; set; }
		bool IsCanCompare { get; set; }
		bool IsCanQuickCompare { get; set; }
		bool IsShowProcessing { get; set; }
		bool IsCanZoomOnClick { get; set; }
		Action DoubleClickAction { get; set; }
		Action SingleClickAction { get; set; }
		CoordinateSystemEnum CoordinateSystem { get; set; }
		Action<Point> StartDraw { get; set; }
		Action<Point> Drawing { get; set; }
		Action<Point> Moving { get; set; }
		Action StopDraw { get; set; }
	}
}
