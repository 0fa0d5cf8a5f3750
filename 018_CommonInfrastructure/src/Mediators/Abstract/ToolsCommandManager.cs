/*
 * Lists one parameterless command mediator per tool, plus ShowHideClipping. A concrete subclass
 * must override each property, and the protected setters keep assignment inside that subclass.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class ToolsCommandManager
    {
        public abstract CommandMediator Brush { get; protected set; }
        public abstract CommandMediator Crop { get; protected set; }
        public abstract CommandMediator Move { get; protected set; }
        public abstract CommandMediator Gradient { get; protected set; }
        public abstract CommandMediator Radial { get; protected set; }
        public abstract CommandMediator CloneNStamp { get; protected set; }
        public abstract CommandMediator Erase { get; protected set; }
        public abstract CommandMediator Transform { get; protected set; }
        public abstract CommandMediator ColorPicker { get; protected set; }
        /// <summary>
        /// Sits with the tool commands but is the one member not named after a tool.
        /// </summary>
        public abstract CommandMediator ShowHideClipping { get; protected set; }

    }
}
