using Common.UI.Controls.History.Models;
using Prism.Events;

namespace Common.UserControls.Controls.History.ViewModel
{
    /// <summary>
    /// The history panel view model under the name the right panel looks for; all logic is in
    /// Common.UI's HistoryStepsViewModel.
    /// </summary>
    public class HistoryStepsViewModel : Common.UI.Controls.History.ViewModel.HistoryStepsViewModel
    {
        public HistoryStepsViewModel(IEventAggregator eventAggregator, HistoryStepsModel model = null)
            : base(eventAggregator, model)
        {
        }
    }
}
