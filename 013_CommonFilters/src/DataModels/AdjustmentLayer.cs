/*
 * Holds one adjustment layer. Its name, visibility and favorite flag raise change notifications,
 * while the text, images, identifier and filter type are plain values copied from an
 * AdjustmentLayerInfo at construction. SetAdjustmentLayerName chooses the displayed Name from two
 * stored names.
 */
using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using System.Windows.Media.Imaging;
using Common.MVVM;

namespace Common.Filters.DataModels
{
    public class AdjustmentLayer : ObservableItem
    {
        #region Vars
        string _name;
        bool _isVisible;
        bool _isFavorite;
        #endregion

        #region Props
        public string Name
        {
            get => _name;
            set
            {
                // Notifies only on a real change, so assigning the same name again raises nothing.
                if (_name != value) 
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }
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
        public bool IsFavorite
        {
            get => _isFavorite;
            set
            {
                if (_isFavorite != value)
                {
                    _isFavorite = value;
                    RaisePropertyChanged("IsFavorite");
                }
            }
        }

        /// <summary>
        /// These properties raise no PropertyChanged, so changes made to them after construction
        /// are not announced to bindings.
        /// </summary>
        public string NameNotRaw { get; set; }
        public string NameRaw { get; set; }
        public string InfoImageName { get; set; }
        public string InfoDescription { get; set; }
        public string Identifier { get; set; }
        public BitmapSource ImageBefore { get; set; }
        public BitmapSource ImageAfter { get; set; }
        public FilterType LayerType { get; }
        #endregion

        #region Constructors
        public AdjustmentLayer(AdjustmentLayerInfo layerInfo, BitmapSource imageAfter)
        {
            LayerType = layerInfo.FilterType;
            Identifier = layerInfo.Identifier;
            InfoDescription = layerInfo.InfoDescription;
            InfoImageName = layerInfo.InfoImageName;
            NameNotRaw = layerInfo.Name;
            NameRaw = layerInfo.NameRaw;
            ImageBefore = layerInfo.ImageBefore;
            ImageAfter = imageAfter;
            // Starts from NameNotRaw; a later call to SetAdjustmentLayerName(true) switches to
            // NameRaw.
            SetAdjustmentLayerName(false);
            IsVisible = true;
        }
        #endregion

        #region Methods
        public void SetAdjustmentLayerName(bool isRaw)
        {
            // Falls back to NameNotRaw when NameRaw is null or empty, so a missing raw name never
            // blanks Name on its own.
            if (isRaw && !string.IsNullOrEmpty(NameRaw))
            {
                Name = NameRaw;
            }
            else
            {
                Name = NameNotRaw;
            }
        }
        #endregion
    }
}
