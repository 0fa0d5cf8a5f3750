/*
 * Supplies the base manager's preset commands. Setting a preset and selecting a group carry an
 * int, creating a preset carries a tuple, and next and previous take nothing.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    public class DAMPresetsCommandManager : PresetsCommandManager
    {
        public override ParametricCommandMediator<int> SetPreset { get; protected set; } = new ParametricCommandMediator<int>();
        public override ParametricCommandMediator<int> SelectGroup { get; protected set; } = new ParametricCommandMediator<int>();
        /// <summary>
        /// The tuple holds the new preset's name and a recorded flag; the element names aid reading
        /// but are not part of the type.
        /// </summary>
        public override ParametricCommandMediator<(string name, bool recorded)> CreatePreset { get; protected set; } = new ParametricCommandMediator<(string name, bool recorded)>();
        public override CommandMediator SelectNext { get; protected set; } = new CommandMediator();
        public override CommandMediator SelectPrevious { get; protected set; } = new CommandMediator();
    }
}
