/*
 * Declares the file commands as CommandMediator slots that only a subclass can assign. The caller
 * side executes them, and the handler side sets each mediator's action.
 */
using System.Diagnostics.CodeAnalysis;
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract {
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public abstract class FilesCommandManager {
        public abstract CommandMediator Save { get; protected set; }
        public abstract CommandMediator Close { get; protected set; }
        public abstract CommandMediator Export { get; protected set; }
        public abstract CommandMediator Print { get; protected set; }
        public abstract CommandMediator ShareToDevice { get; protected set; }
    }
}
