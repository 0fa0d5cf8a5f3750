using Common.MVVM;

namespace Sydalin.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// A drop-down button of a filter; its title is the chosen item.
    /// </summary>
    public class DropDownButtonViewModel : ObservableItem
    {
        private readonly string _name;
        private string _title;

        public DropDownButtonViewModel(string name)
        {
            _name = name;
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string GetName() => _name;
    }
}
