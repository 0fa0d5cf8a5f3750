/*
 * Declares the mask editing, clipboard and visibility command mediators that a concrete mask
 * manager must supply. The protected setters keep reassignment inside subclasses.
 */
using System.Diagnostics.CodeAnalysis;
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract {
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public abstract class MaskCommandManager {
        public abstract CommandMediator ClearMask { get; protected set; }
        public abstract CommandMediator InvertMask { get; protected set; }
        public abstract CommandMediator FillMask { get; protected set; }
        public abstract CommandMediator CopyMask { get; protected set; }
        public abstract CommandMediator PasteMask { get; protected set; }
        /// <summary>
        /// ShowMask, HideMask and SwitchMaskVisibility are three separate mediators, so an explicit
        /// show, an explicit hide and a toggle can each be bound independently.
        /// </summary>
        public abstract CommandMediator ShowMask { get; protected set; }
        public abstract CommandMediator HideMask { get; protected set; }
        public abstract CommandMediator SwitchMaskVisibility { get; protected set; }
    }
}
