/*
 * Groups the compare and zoom command mediators into one abstract contract. Each concrete subclass
 * overrides every property, and the protected setter means only subclass code can replace a
 * mediator.
 */
using System.Diagnostics.CodeAnalysis;
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract {
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public abstract class ContentCommandManager {
        public abstract CommandMediator Compare { get; protected set; }
        public abstract CommandMediator QuickCompare { get; protected set; }
        public abstract CommandMediator ZoomIn { get; protected set; }
        public abstract CommandMediator ZoomOut { get; protected set; }
        public abstract CommandMediator FullScreen { get; protected set; }
        public abstract CommandMediator FitToScreen { get; protected set; }
        public abstract CommandMediator Zoom100 { get; protected set; }
        /// <summary>
        /// ChangeZoomMode and SwitchZoomMode are separate members, so a subclass must supply both,
        /// even if it backs them with the same mediator.
        /// </summary>
        public abstract CommandMediator ChangeZoomMode { get; protected set; }
        public abstract CommandMediator SwitchZoomMode { get; protected set; }
    }
}
