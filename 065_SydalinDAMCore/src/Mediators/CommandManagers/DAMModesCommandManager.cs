/*
 * Supplies the base manager's tool-mode commands, each backed by a mediator created with the
 * object. They fall into decrease/increase pairs for brush size, softness and opacity, separate
 * size pairs for the DnB, erase and CnS variants, one Done command per tool, mode switches, and
 * crop and mask controls. Only CropRotate carries an argument.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    public class DAMModesCommandManager : ModesCommandManager
    {
        /// <summary>
        /// Decrease and increase are separate parameterless commands, so the step size is set
        /// wherever they are handled, not here.
        /// </summary>
        public override CommandMediator DecreaseBrushSize { get; protected set; } = new CommandMediator();
        public override CommandMediator IncreaseBrushSize { get; protected set; } = new CommandMediator();
        /// <summary>
        /// The DnB pair uses mediators distinct from the plain size pair, so the two can be handled
        /// independently.
        /// </summary>
        public override CommandMediator DecreaseBrushSizeDnB { get; protected set; } = new CommandMediator();
        public override CommandMediator IncreaseBrushSizeDnB { get; protected set; } = new CommandMediator();
        public override CommandMediator DecreaseBrushSoftness { get; protected set; } = new CommandMediator();
        public override CommandMediator IncreaseBrushSoftness { get; protected set; } = new CommandMediator();
        public override CommandMediator DecreaseBrushOpacity { get; protected set; } = new CommandMediator();
        public override CommandMediator IncreaseBrushOpacity { get; protected set; } = new CommandMediator();
        public override CommandMediator ChangeBrushMode { get; protected set; } = new CommandMediator();
        public override CommandMediator ChangeEraseMode { get; protected set; } = new CommandMediator();
        /// <summary>
        /// One completion command per tool, and none of them carries a value.
        /// </summary>
        public override CommandMediator CropDone { get; protected set; } = new CommandMediator();
        public override CommandMediator TransformDone { get; protected set; } = new CommandMediator();
        public override CommandMediator CloneStampDone { get; protected set; } = new CommandMediator();
        public override CommandMediator EraseDone { get; protected set; } = new CommandMediator();
        public override CommandMediator BrushDone { get; protected set; } = new CommandMediator();
        public override CommandMediator RadialDone { get; protected set; } = new CommandMediator();
        public override CommandMediator GradientDone { get; protected set; } = new CommandMediator();
        public override CommandMediator DodgeAndBurnDone { get; protected set; } = new CommandMediator();
        public override CommandMediator MoveDone { get; protected set; } = new CommandMediator();
        /// <summary>
        /// Erase and CnS have their own size pairs, and CnS also has its own softness pair; opacity
        /// has only the shared pair.
        /// </summary>
        public override CommandMediator DecreaseBrushSizeErase { get; protected set; } = new CommandMediator();
        public override CommandMediator IncreaseBrushSizeErase { get; protected set; } = new CommandMediator();
        public override CommandMediator DecreaseBrushSizeCnS { get; protected set; } = new CommandMediator();
        public override CommandMediator IncreaseBrushSizeCnS { get; protected set; } = new CommandMediator();
        public override CommandMediator DecreaseBrushSoftnessCnS { get; protected set; } = new CommandMediator();
        public override CommandMediator IncreaseBrushSoftnessCnS { get; protected set; } = new CommandMediator();
        /// <summary>
        /// This is the only command here with an argument: a double that this class does not
        /// range-check.
        /// </summary>
        public override ParametricCommandMediator<double> CropRotate { get; protected set; } = new ParametricCommandMediator<double>();
        public override CommandMediator CropAspectRotate { get; protected set; } = new CommandMediator();
        public override CommandMediator ResetCropControl { get; protected set; } = new CommandMediator();
        public override CommandMediator ChangeDodgeBurnBrushMode { get; protected set; } = new CommandMediator();
        /// <summary>
        /// The radial and the linear mask each have their own inversion command.
        /// </summary>
        public override CommandMediator InvertRadialMask { get; protected set; } = new CommandMediator();
        public override CommandMediator InvertLinearMask { get; protected set; } = new CommandMediator();
    }
}
