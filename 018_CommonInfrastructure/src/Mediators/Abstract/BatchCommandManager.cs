/*
 * Declares the two batch command mediators that a concrete batch manager must supply; only derived
 * classes can assign them.
 */
using System.Diagnostics.CodeAnalysis;
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract {
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public abstract class BatchCommandManager {
        public abstract CommandMediator ShowBatch { get; protected set; }
        public abstract CommandMediator CloseBatch { get; protected set; }
    }
}
