/*
 * Supplies the image-editing commands the base manager declares, each given its own mediator when
 * the object is built. Rotate, flip and reset take no argument; the three lens corrections carry a
 * double.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    public class DAMImageCommandManager : ImageCommandManager
    {
        public override CommandMediator RotateRight { get; protected set; } = new CommandMediator();
        public override CommandMediator RotateLeft { get; protected set; } = new CommandMediator();
        public override CommandMediator FlipVertical { get; protected set; } = new CommandMediator();
        public override CommandMediator FlipHorizontal { get; protected set; } = new CommandMediator();
        public override CommandMediator ResetFlipRotate { get; protected set; } = new CommandMediator();
        /// <summary>
        /// FixLensDistortion and the two commands below it each carry a double, and this class does
        /// not check its range.
        /// </summary>
        public override ParametricCommandMediator<double> FixLensDistortion { get; protected set; } = new ParametricCommandMediator<double>();
        public override ParametricCommandMediator<double> RemoveChromaticAberration { get; protected set; } = new ParametricCommandMediator<double>();
        public override ParametricCommandMediator<double> Defringe { get; protected set; } = new ParametricCommandMediator<double>();
    }
}
