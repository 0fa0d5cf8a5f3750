using Common.MVVM;

namespace Sydalin4.RightPanel.ViewModels.Tabs
{
    /// <summary>
    /// The right-panel tab that lists the filters of the selected group.
    /// </summary>
    public class FiltersTabViewModel : ObservableItem
    {
    }
}
