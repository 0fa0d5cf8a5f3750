/*
 * Collects the gallery's view-switching, navigation, selection and adjustment command mediators
 * behind one abstract type. Unlike the sibling managers, every property here is getter-only. A
 * subclass overrides each one with a getter, and an override cannot add a setter, so no code can
 * reassign a mediator through this type.
 */
using System.Diagnostics.CodeAnalysis;
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract {
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public abstract class GalleryCommandManager {
        public abstract CommandMediator SwitchView { get; }
        /// <summary>
        /// All twelve NavigateTo mediators are parameterless CommandMediator instances. The
        /// movement target is fixed by which property is invoked rather than passed in as an
        /// argument.
        /// </summary>
        public abstract CommandMediator NavigateToSingleImageView { get; }
        public abstract CommandMediator NavigateToGalleryView { get; }
        public abstract CommandMediator NavigateToNextImage { get; }
        public abstract CommandMediator NavigateToPreviousImage { get; }
        public abstract CommandMediator NavigateToUpperImage { get; }
        public abstract CommandMediator NavigateToLowerImage { get; }
        public abstract CommandMediator NavigateToFirstInRowImage { get; }
        public abstract CommandMediator NavigateToLastInRowImage { get; }
        public abstract CommandMediator NavigateToFirstImage { get; }
        public abstract CommandMediator NavigateToLastImage { get; }
        public abstract CommandMediator NavigateToPageUpImage { get; }
        public abstract CommandMediator NavigateToPageDownImage { get; }
        public abstract CommandMediator SelectAll { get; }
        public abstract CommandMediator DeselectAll { get; }
        /// <summary>
        /// The four adjustment mediators are also parameterless, unlike the parametric mediators in
        /// the image and history managers.
        /// </summary>
        public abstract CommandMediator CopyAdjustment { get; }
        public abstract CommandMediator SyncAdjustment { get; }
        public abstract CommandMediator ResetAdjustment { get; }
        public abstract CommandMediator PasteAdjustment { get; }
    }
}
