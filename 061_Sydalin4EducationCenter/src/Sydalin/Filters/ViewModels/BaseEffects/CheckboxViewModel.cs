using Common.MVVM;

namespace Sydalin.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// A checkbox of a filter, known by its caption.
    /// </summary>
    public class CheckboxViewModel : ObservableItem
    {
        public CheckboxViewModel(string caption)
        {
            Caption = caption;
        }

        public string Caption { get; }
    }
}
