/*
 * Groups four image-transform CommandMediator instances (rotate right, rotate left, flip
 * horizontal and flip vertical), each created lazily on first access.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.CommandManagers
{
    public class ImageCommandManager
    {
        private CommandMediator _rotateRight;
        /// <summary>
        /// The ??= assignment stores the new mediator in the field, so every later read returns
        /// that same instance.
        /// </summary>
        public CommandMediator RotateRight => _rotateRight ??= new CommandMediator();

        private CommandMediator _rotateLeft;
        public CommandMediator RotateLeft => _rotateLeft ??= new CommandMediator();

        private CommandMediator _flipHorizontal;
        public CommandMediator FlipHorizontal => _flipHorizontal ??= new CommandMediator();

        private CommandMediator _flipVertical;
        public CommandMediator FlipVertical => _flipVertical ??= new CommandMediator();
    }
}
