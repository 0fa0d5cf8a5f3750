/*
 * Converts texture point sets between WPF Points and MiplPoints. The outgoing direction takes a
 * rotate point, an angle and flip information.
 */
using System.Windows;
using Common.Infrastructure.DataModels;
using Common.Transform.Models;

namespace Common.Transform.Converters
{
    public interface IMiplMoveTexturePositionConverter
    {
        Point[] ToMiplFormat(Point[] points, Point rotatePoint, double angle, FlipInfo flip);
        Point[] FromMiplFormat(MiplPoint[] points, MiplPoint rotatePoint, in double angle); 
        Point[] FromMiplFormat(MiplPoint[] points);
        Point FromMiplFormat(MiplPoint point);
    }
}
