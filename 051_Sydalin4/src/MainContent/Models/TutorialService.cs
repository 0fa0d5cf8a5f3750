/*
 * Records whether a tutorial scenario is running and turns each start, stop or notification call
 * into an event for its subscribers. Starting sets the mode and stopping clears it before the
 * event is raised, so handlers already see the new state. With no subscriber, a call only changes
 * the mode.
 */
using System;
using Common.Infrastructure.Interfaces;
using Common.Plugin;

namespace Sydalin4.MainContent.Models
{
    /// <summary>
    /// Passes tutorial requests on to the tutorial model through its events. The tutorial is not
    /// offered in plug-in mode.
    /// </summary>
    public class TutorialService : ITutorialService
    {
        public event Action<bool> StopScenarioRequested;
        public event Action StartScenarioRequested;
        public event Action StartScenarioWithWelcomeScreenRequested;
        public event Action ShowTutorialNotificationRequested;

        public bool IsTutorialMode { get; private set; }

        /// <summary>
        /// Read afresh on each access, so it follows the helper's current plug-in mode.
        /// </summary>
        public bool IsAllowed => !PluginHelper.Instance.IsPluginMode;

        public void StopScenario(bool isFinished)
        {
            IsTutorialMode = false;
            StopScenarioRequested?.Invoke(isFinished);
        }

        public void StartScenario()
        {
            IsTutorialMode = true;
            StartScenarioRequested?.Invoke();
        }

        public void StartScenarioWithWelcomeScreen()
        {
            IsTutorialMode = true;
            StartScenarioWithWelcomeScreenRequested?.Invoke();
        }

        /// <summary>
        /// Leaves the tutorial mode as it is.
        /// </summary>
        public void ShowTutorialNotification() => ShowTutorialNotificationRequested?.Invoke();
    }
}
