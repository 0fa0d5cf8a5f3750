/*
 * Declares the contract of the radial gradient brush model: change events, the gradient's center,
 * angle and flip/rotate state, the mask-inversion and gradient-changed flags, and a method that
 * rebuilds the gradient.
 */
using System;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Brush;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.RadialGradient.Models;

public interface IRadialModel : IBrushModel, INavigateAwareExtended
{
    #region Events

    event Action CurrentLayoutChanged;
    event Action<ImageVary> ImageCurrentChanged;
    event Action<ImageVary> PartImageCurrentChanged;

    #endregion

    Point CenterPoint { get; set; }
    double AngleRadians { get; set; }

    FlipRotateInfo FlipRotateInfo { get; }


    /// <summary>
    /// RadialSettingsViewModel calls this whenever IsMaskInverted changes. It then calls
    /// StartReceiveMask only while the mask is visible.
    /// </summary>
    void SetMaskInvert(bool isInvert);
    void SetGradientChanged(bool isGradientChanged);

    void UpdateGradient(float innerRadius, float outerRadius, float axesAspectRatio, bool isPreview);
}
