/*
 * Steps locate their control asynchronously, with a flag for whether they wait on it. Skip
 * advances, and Dispose unsubscribes.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace Sydalin4.EducationCenter.Interfaces
{
    public interface ITutorialStepDataModel : IDisposable
    {
        Task<(Control, bool)> GetElementAsync();
        string Text { get; }
        string StepName { get; }
        int Delay { get; }
        void Skip();

    }
}
