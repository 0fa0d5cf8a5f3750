/*
 * Tutorial control. Each method pairs by name with a Requested event, and StopScenario takes a
 * bool, the same type that StopScenarioRequested carries. IsTutorialMode and IsAllowed report
 * state.
 */
using System;

namespace Common.Infrastructure.Interfaces
{
    public interface ITutorialService
    {
        event Action<bool> StopScenarioRequested;
        event Action StartScenarioRequested;
        event Action StartScenarioWithWelcomeScreenRequested;
        event Action ShowTutorialNotificationRequested;

        bool IsTutorialMode { get; }
        bool IsAllowed { get; }

        void StopScenario(bool isFinished);
        void StartScenario();
        void StartScenarioWithWelcomeScreen();
        void ShowTutorialNotification();
    }
}
