/*
 * Supplies three corner points as MiplPoints: top-left, top-right and bottom-left.
 */
using Common.Infrastructure.DataModels;

namespace Common.Transform.Models.Factories
{
    internal interface IMiplPointsFactory
    {
        MiplPoint GetTopLeft();
        MiplPoint GetTopRight();
        MiplPoint GetBotLeft();
    }
}
