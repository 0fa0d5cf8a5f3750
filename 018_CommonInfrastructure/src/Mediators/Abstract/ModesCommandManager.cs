/*
 * Declares the command mediators that a derived class must supply for editing modes. These cover
 * paired decrease/increase commands for brush size, softness and opacity, one completion command
 * per mode, crop rotation and reset, and dodge-and-burn mask toggles. The class holds no state or
 * logic of its own. Each member is an abstract property with a public getter and a protected
 * setter, so callers can read the mediators but only a subclass can assign or replace them. Any
 * concrete subclass has to override every property listed here.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class ModesCommandManager
    {
        #region Brush

        /// <summary>
        /// Decrease and increase are separate mediators rather than one command with a direction,
        /// and the same pairing repeats below for the suffixed variants.
        /// </summary>
        public abstract CommandMediator DecreaseBrushSize { get; protected set; }
        public abstract CommandMediator IncreaseBrushSize { get; protected set; }

        public abstract CommandMediator DecreaseBrushSizeDnB { get; protected set; }
        public abstract CommandMediator IncreaseBrushSizeDnB { get; protected set; }

        public abstract CommandMediator DecreaseBrushSoftness { get; protected set; }
        public abstract CommandMediator IncreaseBrushSoftness { get; protected set; }

        public abstract CommandMediator DecreaseBrushOpacity { get; protected set; }
        public abstract CommandMediator IncreaseBrushOpacity { get; protected set; }

        public abstract CommandMediator ChangeBrushMode { get; protected set; }

        public abstract CommandMediator ChangeEraseMode { get; protected set; }

        /// <summary>
        /// Each ...Done member is a plain CommandMediator with no typed argument, one per mode.
        /// </summary>
        public abstract CommandMediator CropDone { get; protected set; }

        public abstract CommandMediator TransformDone { get; protected set; }

        public abstract CommandMediator CloneStampDone { get; protected set; }

        public abstract CommandMediator EraseDone { get; protected set; }

        public abstract CommandMediator BrushDone { get; protected set; }

        public abstract CommandMediator RadialDone { get; protected set; }

        public abstract CommandMediator GradientDone { get; protected set; }

        public abstract CommandMediator DodgeAndBurnDone { get; protected set; }

        public abstract CommandMediator MoveDone { get; protected set; }

        public abstract CommandMediator DecreaseBrushSizeErase { get; protected set; }
        public abstract CommandMediator IncreaseBrushSizeErase { get; protected set; }

        public abstract CommandMediator DecreaseBrushSizeCnS { get; protected set; }
        public abstract CommandMediator IncreaseBrushSizeCnS { get; protected set; }

        public abstract CommandMediator DecreaseBrushSoftnessCnS { get; protected set; }
        public abstract CommandMediator IncreaseBrushSoftnessCnS { get; protected set; }

        #endregion


        #region CROP

        /// <summary>
        /// This is the only parametric member in the class, so a double value travels with the
        /// command, unlike the parameterless mediators around it.
        /// </summary>
        public abstract ParametricCommandMediator<double> CropRotate { get; protected set; }

        public abstract CommandMediator CropAspectRotate { get; protected set; }

        public abstract CommandMediator ResetCropControl { get; protected set; }
        #endregion


        #region DodgeAndBurn

        public abstract CommandMediator ChangeDodgeBurnBrushMode { get; protected set; }

        public abstract CommandMediator InvertRadialMask { get; protected set; }

        public abstract CommandMediator InvertLinearMask { get; protected set; }

        #endregion
    }
}
