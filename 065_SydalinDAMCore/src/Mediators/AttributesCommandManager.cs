/*
 * Holds one mediator per attribute command, each created once with the instance;
 * ImageAttributesManager assigns their actions, so views and handler share the same objects.
 */
using Common.Infrastructure.Mediators.Base;
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin.DAM.Core.Mediators
{
    /// <summary>
    /// Rating, colour label and flag commands for the selected images.
    /// </summary>
    public class AttributesCommandManager
    {
        public CommandMediator IncreaseCommand { get; } = new CommandMediator();
        public CommandMediator DecreaseCommand { get; } = new CommandMediator();
        public CommandMediator RejectOrSubtractCommand { get; } = new CommandMediator();
        public CommandMediator MoveToTrash { get; } = new CommandMediator();
        public CommandMediator ShowInExplorer { get; } = new CommandMediator();
        /// <summary>
        /// The rating travels as an int and is stored as given, with no range check.
        /// </summary>
        public ParametricCommandMediator<int> SetRating { get; } = new ParametricCommandMediator<int>();
        public ParametricCommandMediator<ImageColorType> SetColor { get; } = new ParametricCommandMediator<ImageColorType>();
        public ParametricCommandMediator<ImageFlagType> SetFlag { get; } = new ParametricCommandMediator<ImageFlagType>();
    }
}
