/*
 * Abstract contract for preset commands, each a mediator that a subclass must provide and that
 * only the subclass may set.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class PresetsCommandManager
    {
        public abstract ParametricCommandMediator<int> SetPreset { get; protected set; }
        public abstract ParametricCommandMediator<int> SelectGroup { get; protected set; }
        /// <summary>
        /// The argument is a named tuple of a string and a bool, so both values travel together as
        /// one parameter.
        /// </summary>
        public abstract ParametricCommandMediator<(string name, bool recorded)> CreatePreset { get; protected set; }
        public abstract CommandMediator SelectNext { get; protected set; }
        public abstract CommandMediator SelectPrevious { get; protected set; }
    }
}
