/*
 * Groups seven mask-related CommandMediator instances, covering clear, invert, fill, copy, paste,
 * show and hide, each created lazily on first read and reused by every later read.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.CommandManagers
{
    public class MaskCommandManager
    {
        private CommandMediator _clearMask;
        /// <summary>
        /// A field stays null, and no mediator is created, until some caller first reads its
        /// property.
        /// </summary>
        public CommandMediator ClearMask => _clearMask ??= new CommandMediator();

        private CommandMediator _invertMask;
        public CommandMediator InvertMask => _invertMask ??= new CommandMediator();

        private CommandMediator _fillMask;
        public CommandMediator FillMask => _fillMask ??= new CommandMediator();

        private CommandMediator _copyMask;
        public CommandMediator CopyMask => _copyMask ??= new CommandMediator();

        private CommandMediator _pasteMask;
        public CommandMediator PasteMask => _pasteMask ??= new CommandMediator();

        private CommandMediator _showMask;
        /// <summary>
        /// Show and hide are two separate mediators rather than one toggle, and nothing in this
        /// class links their state.
        /// </summary>
        public CommandMediator ShowMask => _showMask ??= new CommandMediator();

        private CommandMediator _hideMask;
        public CommandMediator HideMask => _hideMask ??= new CommandMediator();
    }
}
