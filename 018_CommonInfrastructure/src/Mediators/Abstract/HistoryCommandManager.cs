/*
 * Defines the undo, redo and history-step mediators that a concrete history manager must provide
 * and may set only from a subclass.
 */
using System.Diagnostics.CodeAnalysis;
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract {
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public abstract class HistoryCommandManager {
        public abstract CommandMediator Undo { get; protected set; }
        public abstract CommandMediator Redo { get; protected set; }
        /// <summary>
        /// HistoryStep is the only parametric member here, and it takes a string argument.
        /// </summary>
        public abstract ParametricCommandMediator<string> HistoryStep { get; protected set; }
    }
}
