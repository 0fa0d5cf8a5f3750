/*
 * Supplies a mediator for each gallery command the base class declares: view switching, moving
 * through images, selection and adjustments. Each property is getter-only with an initializer, so
 * its mediator stays the same for the life of the instance.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    public class DAMGalleryCommandManager : GalleryCommandManager
    {
        public override CommandMediator SwitchView { get; } = new CommandMediator();
        public override CommandMediator NavigateToSingleImageView { get; } = new CommandMediator();
        public override CommandMediator NavigateToGalleryView { get; } = new CommandMediator();
        /// <summary>
        /// One mediator per kind of move, from single steps and row ends to first, last and page
        /// jumps.
        /// </summary>
        public override CommandMediator NavigateToNextImage { get; } = new CommandMediator();
        public override CommandMediator NavigateToPreviousImage { get; } = new CommandMediator();
        public override CommandMediator NavigateToUpperImage { get; } = new CommandMediator();
        public override CommandMediator NavigateToLowerImage { get; } = new CommandMediator();
        public override CommandMediator NavigateToFirstInRowImage { get; } = new CommandMediator();
        public override CommandMediator NavigateToLastInRowImage { get; } = new CommandMediator();
        public override CommandMediator NavigateToFirstImage { get; } = new CommandMediator();
        public override CommandMediator NavigateToLastImage { get; } = new CommandMediator();
        public override CommandMediator NavigateToPageUpImage { get; } = new CommandMediator();
        public override CommandMediator NavigateToPageDownImage { get; } = new CommandMediator();
        /// <summary>
        /// Select all and deselect all are separate commands rather than one toggle.
        /// </summary>
        public override CommandMediator SelectAll { get; } = new CommandMediator();
        public override CommandMediator DeselectAll { get; } = new CommandMediator();
        /// <summary>
        /// Copy, sync, reset and paste of adjustments each get their own mediator and can be bound
        /// separately.
        /// </summary>
        public override CommandMediator CopyAdjustment { get; } = new CommandMediator();
        public override CommandMediator SyncAdjustment { get; } = new CommandMediator();
        public override CommandMediator ResetAdjustment { get; } = new CommandMediator();
        public override CommandMediator PasteAdjustment { get; } = new CommandMediator();
    }
}
