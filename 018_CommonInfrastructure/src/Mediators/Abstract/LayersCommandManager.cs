/*
 * Declares the layer-adding and layer-merging command mediators that a concrete layers manager
 * must override and may set only from within the subclass.
 */
using System.Diagnostics.CodeAnalysis;
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract {
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public abstract class LayersCommandManager {
        public abstract CommandMediator Add { get; protected set; }
        public abstract CommandMediator AddImage { get; protected set; }
        public abstract CommandMediator AddStamped { get; protected set; }
        /// <summary>
        /// MergeVisible and MergeAll are distinct members, so a subclass must wire both.
        /// </summary>
        public abstract CommandMediator MergeVisible { get; protected set; }
        public abstract CommandMediator MergeAll { get; protected set; }
    }
}
