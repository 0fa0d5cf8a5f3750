/*
 * Holds the view options and input callbacks for an image control, implementing IControlSettings.
 * Only the cursor is fixed at construction; every other member can be set afterwards. IsCanCompare
 * has no storage of its own: it reads and writes IsCanSplitCompare, so setting either changes
 * both. The click actions and the drawing callbacks (StartDraw, Drawing, Moving, StopDraw) are
 * plain delegates that stay null until assigned, so code that invokes them has to allow for null.
 */
using System;
using System.Collections.Generic;
using Common.Core.Interfaces.ImageView;
using Common.Core.Models.Zoom.Points;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Cursors;
using Prism.Commands;

namespace Common.Core.DataModels
{
    /// <inheritdoc cref="IControlSettings"/>
    public class ControlSettings : IControlSettings
    {
        /// <inheritdoc />
        public IDynamicCursor Cursor 
        { get; }

        /// <inheritdoc />
        public NavigationToViewEnum ControlType
        { get; set; }

        /// <inheritdoc />
        public ZoomModeEnum? StartZoomMode
        { get; set; }

        /// <inheritdoc />
        public bool IsCanSplitCompare
        { get; set; }

        /// <inheritdoc />
        public bool IsCanCompare
        { get => IsCanSplitCompare; set => IsCanSplitCompare = value; }

        /// <inheritdoc />
        public CoordinateSystemEnum CoordinateSystem
        { get; set; }

        /// <inheritdoc />
        public bool IsCanQuickCompare
        { get; set; }

        /// <inheritdoc />
        public bool IsShowProcessing
        { get; set; }

        /// <inheritdoc />
        public bool IsCanZoomOnClick
        { get; set; }

        /// <inheritdoc />
        public Action DoubleClickAction
        { get; set; }

        /// <inheritdoc />
        public Action SingleClickAction
        { get; set; }

        /// <inheritdoc />
        public Action<System.Windows.Point> StartDraw
        { get; set; }
        
        /// <inheritdoc />
        public Action<System.Windows.Point> Drawing
        { get; set; }

        /// <inheritdoc />
        public Action<System.Windows.Point> Moving
        { get; set; }

        /// <inheritdoc />
        public Action StopDraw
        { get; set; }

        /// <summary>
        /// Constructor,
        /// </summary>
        /// <param name="cursor">Cursor</param>
        public ControlSettings(IDynamicCursor cursor = null)
        {
            // Cursor is get-only, so the cursor passed here, or null by default, stays for the
            // object's whole lifetime; using a different cursor means creating a new instance.
            Cursor = cursor;
        }
    }
}
