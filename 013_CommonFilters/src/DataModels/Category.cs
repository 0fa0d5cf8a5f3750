/*
 * Groups adjustment layers under a name. Only IsVisible, which starts true, raises a change
 * notification, so replacing Name or the AdjustmentLayers collection is not announced.
 */
using System.Collections.ObjectModel;
using Common.MVVM;

namespace Common.Filters.DataModels
{
    public class Category : ObservableItem
    {
        private bool _isVisible = true;

        public string Name { get; set; }
        public ObservableCollection<AdjustmentLayer> AdjustmentLayers { get; set; }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged("IsVisible");
                }
            }
        }
    }
}
