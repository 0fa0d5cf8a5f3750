/*
 * Wraps a SharpenSettings object so a view can bind its sharpen type; Init attaches the settings,
 * not the constructor.
 */
using Common.BatchProcessing.DataModels;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.MVVM;

namespace Common.BatchProcessing.ViewModels.Settings
{
    public class SharpenViewModel : ObservableItem
    {
        private SharpenSettings _settings;

        #region Ctor
        public SharpenViewModel()
        {
        }
        #endregion

        #region Properties

        public SharpenTypes Sharpen
        {
            get => _settings.SharpenType;
            set
            {
                _settings.SharpenType = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sharpen reads _settings, so a view should not read it before this runs; raising it makes
        /// a bound view pick up the new object's value.
        /// </summary>
        public SharpenViewModel Init(SharpenSettings settings)
        {
            _settings = settings;

            RaisePropertyChanged(nameof(Sharpen));

            return this;
        }
        #endregion
    }
}
