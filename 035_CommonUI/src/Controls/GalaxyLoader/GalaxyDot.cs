/*
 * Models one moving dot in normalized coordinates. The constructor picks a random position, a
 * random velocity per axis and a random radius. Each Move advances it by one step. ToPoint scales
 * it to pixels. Velocities are fixed once chosen, so a dot drifts in a straight line between
 * bounces.
 */
using System;
using System.Windows;

namespace Common.UI.Controls.GalaxyLoader;

internal class GalaxyDot
{
    /// <summary>
    /// Shared by every dot, so dots created in the same instant still get different values.
    /// </summary>
    private static readonly Random _randomize = new Random();
    public const double MaxAcceleration = 0.0009765625;
    public const double MinRadius = 0.1;

    #region ReadOnly properties

    public double X { get; private set; }
    public double Y { get; private set; }
    public double Radius { get; private set; }
    #endregion

    #region Private Properties
    private double _velocityX;
    private double _velocityY;
    #endregion

    public GalaxyDot()
    {
        X = Rand();
        Y = Rand();

        // Each axis gets a random direction and a magnitude in [0, MaxAcceleration), giving a step
        // size that stays constant for the dot's lifetime.
        _velocityX = Sign() * (Rand() * MaxAcceleration);
        _velocityY = Sign() * (Rand() * MaxAcceleration);

        // Radius falls in [0.1, 1.1), so no dot is drawn with zero size.
        Radius = MinRadius + Rand();
    }

    public void Move()
    {
        // The bounce is checked before stepping, so a dot may sit one step outside [0, 1] for a
        // frame before it turns back.
        if (X < 0 || X > 1) _velocityX = -_velocityX;
        if (Y < 0 || Y > 1) _velocityY = -_velocityY;

        X = X + _velocityX;
        Y = Y + _velocityY;
    }

    private static double Rand()
        => _randomize.NextDouble();

    /// <summary>
    /// Returns 1 for values above 0.5 and -1 otherwise, so both directions are about equally
    /// likely.
    /// </summary>
    private static double Sign() => Rand() > 0.5 ? 1 : -1;

    public Point ToPoint(double maxWidth, double maxHeight) => new Point(X * maxWidth, Y * maxHeight);
}
