/*
 * Records one brush stroke: its settings, its mode and the ordered points it passes through, with
 * value equality for comparing strokes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common.Infrastructure.Comparers;
using Common.Infrastructure.Extensions;
using MiplWrapper;

namespace Sydalin.Core.Models.Mask
  {
  public class BrushStroke
    {
    public List<Point> Points { get; internal set; }

    public BrushSettingWrapper BrushSettings { get; internal set; }

    public BrushModeEnum Mode { get; internal set; }

    public BrushStroke(BrushSettingWrapper brushSettings, BrushModeEnum mode) : this()
      {
      BrushSettings = brushSettings.OrThrowIfNull(nameof(brushSettings));
      Mode = mode;
      }

    internal BrushStroke()
      {
      Points = new List<Point>();
      }

    public override bool Equals(object obj)
      {
      var res = false;
      if (obj is BrushStroke other)
        {
        // Opacity, softness and radius are compared with IsCloseTo and the mode exactly. Points
        // are compared pairwise in order with a PointComparer built with 0.001, so lists that
        // differ in length or order are unequal. Any object that is not a BrushStroke gives false.
        var isOpacitySame = BrushSettings.Opacity.IsCloseTo(other.BrushSettings.Opacity);
        var isSoftnessSame = BrushSettings.Softness.IsCloseTo(other.BrushSettings.Softness);
        var isRadiusSame = BrushSettings.Radius.IsCloseTo(other.BrushSettings.Radius);
        var isModeSame = Mode == other.Mode;
        var isPointsSame = Points.SequenceEqual(other.Points, new PointComparer(0.001));
        res = isOpacitySame && isSoftnessSame && isRadiusSame && isModeSame && isPointsSame;
        }

      return res;
      }
    }
  }
