/*
 * Builds and hands out a fixed set of named command mediators, creating each one the first time
 * its property is read and keeping it in a private field afterwards. Every later read of that
 * property on the same ModesCommandManager instance returns that same object. Code that raises a
 * command and code that reacts to it can therefore meet at one mediator just by reading the same
 * property from a shared manager, and neither side has to create it. The manager does nothing with
 * the mediators beyond building them. All of them are plain CommandMediator except CropRotate,
 * which is typed on double.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.CommandManagers
{
    /// <summary>
    /// There is no constructor, so a new instance starts with every field null and allocates
    /// nothing until a property is read.
    /// </summary>
    public class ModesCommandManager
    {
        /// <summary>
        /// Backing field for DecreaseBrushSize; only the getter below assigns it.
        /// </summary>
        private CommandMediator _decreaseBrushSize;
        /// <summary>
        /// On the first read the field is null, so the assignment stores a new mediator and that
        /// stored object becomes the result; after that, ?? returns the field. Creating a new
        /// mediator on every get would give each caller a different object, and readers of this
        /// property would stop sharing one.
        /// </summary>
        public CommandMediator DecreaseBrushSize => _decreaseBrushSize ?? (_decreaseBrushSize = new CommandMediator());

        private CommandMediator _increaseBrushSize;
        public CommandMediator IncreaseBrushSize => _increaseBrushSize ?? (_increaseBrushSize = new CommandMediator());

        /// <summary>
        /// Each suffixed variant has its own field, so reading DecreaseBrushSizeCnS never returns
        /// the mediator behind DecreaseBrushSize, and the reverse holds too.
        /// </summary>
        private CommandMediator _decreaseBrushSizeCnS;
        public CommandMediator DecreaseBrushSizeCnS => _decreaseBrushSizeCnS ?? (_decreaseBrushSizeCnS = new CommandMediator());

        private CommandMediator _increaseBrushSizeCnS;
        public CommandMediator IncreaseBrushSizeCnS => _increaseBrushSizeCnS ?? (_increaseBrushSizeCnS = new CommandMediator());

        private CommandMediator _decreaseBrushSizeErase;
        public CommandMediator DecreaseBrushSizeErase => _decreaseBrushSizeErase ?? (_decreaseBrushSizeErase = new CommandMediator());

        private CommandMediator _increaseBrushSizeErase;
        public CommandMediator IncreaseBrushSizeErase => _increaseBrushSizeErase ?? (_increaseBrushSizeErase = new CommandMediator());

        private CommandMediator _decreaseBrushSizeDnB;
        public CommandMediator DecreaseBrushSizeDnB => _decreaseBrushSizeDnB ?? (_decreaseBrushSizeDnB = new CommandMediator());

        private CommandMediator _increaseBrushSizeDnB;
        public CommandMediator IncreaseBrushSizeDnB => _increaseBrushSizeDnB ?? (_increaseBrushSizeDnB = new CommandMediator());

        private CommandMediator _decreaseBrushSizeGenErase;
        public CommandMediator DecreaseBrushSizeGenErase => _decreaseBrushSizeGenErase ?? (_decreaseBrushSizeGenErase = new CommandMediator());

        private CommandMediator _increaseBrushSizeGenErase;
        public CommandMediator IncreaseBrushSizeGenErase => _increaseBrushSizeGenErase ?? (_increaseBrushSizeGenErase = new CommandMediator());

        /// <summary>
        /// Softness follows the same decrease and increase pairing as size, but only the
        /// unsuffixed, CnS and DnB variants exist.
        /// </summary>
        private CommandMediator _decreaseBrushSoftness;
        public CommandMediator DecreaseBrushSoftness => _decreaseBrushSoftness ?? (_decreaseBrushSoftness = new CommandMediator());

        private CommandMediator _increaseBrushSoftness;
        public CommandMediator IncreaseBrushSoftness => _increaseBrushSoftness ?? (_increaseBrushSoftness = new CommandMediator());

        private CommandMediator _decreaseBrushSoftnessCnS;
        public CommandMediator DecreaseBrushSoftnessCnS => _decreaseBrushSoftnessCnS ?? (_decreaseBrushSoftnessCnS = new CommandMediator());

        private CommandMediator _increaseBrushSoftnessCnS;
        public CommandMediator IncreaseBrushSoftnessCnS => _increaseBrushSoftnessCnS ?? (_increaseBrushSoftnessCnS = new CommandMediator());

        /// <summary>
        /// Opacity has a single unsuffixed pair.
        /// </summary>
        private CommandMediator _decreaseBrushOpacity;
        public CommandMediator DecreaseBrushOpacity => _decreaseBrushOpacity ?? (_decreaseBrushOpacity = new CommandMediator());

        private CommandMediator _increaseBrushOpacity;
        public CommandMediator IncreaseBrushOpacity => _increaseBrushOpacity ?? (_increaseBrushOpacity = new CommandMediator());

        /// <summary>
        /// The mode-change mediators below are plain CommandMediator, so they carry no argument.
        /// </summary>
        private CommandMediator _changeBrushMode;
        public CommandMediator ChangeBrushMode => _changeBrushMode ?? (_changeBrushMode = new CommandMediator());

        private CommandMediator _changeEraseMode;
        public CommandMediator ChangeEraseMode => _changeEraseMode ?? (_changeEraseMode = new CommandMediator());


        private CommandMediator _changeGenEraseBrushMode;
        public CommandMediator ChangeGenEraseBrushMode => _changeGenEraseBrushMode ?? (_changeGenEraseBrushMode = new CommandMediator());


        /// <summary>
        /// These completion mediators are separate objects, so a reader of CropDone shares nothing
        /// with a reader of MoveDone.
        /// </summary>
        private CommandMediator _cropDone;
        public CommandMediator CropDone => _cropDone ?? (_cropDone = new CommandMediator());

        private CommandMediator _transformDone;
        public CommandMediator TransformDone => _transformDone ?? (_transformDone = new CommandMediator());

        private CommandMediator _cloneStampDone;
        public CommandMediator CloneStampDone => _cloneStampDone ?? (_cloneStampDone = new CommandMediator());

        private CommandMediator _eraseDone;
        public CommandMediator EraseDone => _eraseDone ?? (_eraseDone = new CommandMediator());

        private CommandMediator _moveDone;
        public CommandMediator MoveDone => _moveDone ?? (_moveDone = new CommandMediator());

        /// <summary>
        /// The generic argument fixes the argument type to double. Changing it changes the
        /// property's type for every reader.
        /// </summary>
        private ParametricCommandMediator<double> _cropRotate;
        public ParametricCommandMediator<double> CropRotate => _cropRotate ?? (_cropRotate = new ParametricCommandMediator<double>());

        private CommandMediator _resetCropControl;
        public CommandMediator ResetCropControl => _resetCropControl ?? (_resetCropControl = new CommandMediator());

        private CommandMediator _cropAspectRotate;
        public CommandMediator CropAspectRotate => _cropAspectRotate ?? (_cropAspectRotate = new CommandMediator());

        private CommandMediator _switchDodgeBurnBrushMode;
        public CommandMediator SwitchDodgeBurnBrushMode => _switchDodgeBurnBrushMode ?? (_switchDodgeBurnBrushMode = new CommandMediator());

        private CommandMediator _invertRadialMask;
        public CommandMediator InvertRadialMask => _invertRadialMask ?? (_invertRadialMask = new CommandMediator());

        private CommandMediator _invertLinearMask;
        public CommandMediator InvertLinearMask => _invertLinearMask ?? (_invertLinearMask = new CommandMediator());

        /// <summary>
        /// Declaration order has no effect, because each field is filled only when its own property
        /// is first read.
        /// </summary>
        private CommandMediator _increaseBrushSoftnessDnB;
        public CommandMediator IncreaseBrushSoftnessDnB => _increaseBrushSoftnessDnB ?? (_increaseBrushSoftnessDnB = new CommandMediator());

        private CommandMediator _decreaseBrushSoftnessDnB;
        public CommandMediator DecreaseBrushSoftnessDnB => _decreaseBrushSoftnessDnB ?? (_decreaseBrushSoftnessDnB = new CommandMediator());
    }
}
