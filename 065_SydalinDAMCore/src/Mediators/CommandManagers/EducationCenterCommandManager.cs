/*
 * Holds two tutorial commands as get-only properties fixed at construction; unlike the DAM
 * managers, it has no base class.
 */
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    /// <summary>
    /// Menu commands of the tutorials.
    /// </summary>
    public class EducationCenterCommandManager
    {
        public CommandMediator StopCurrentScenario { get; } = new CommandMediator();
        public CommandMediator StartOnboardingScenario { get; } = new CommandMediator();
    }
}
