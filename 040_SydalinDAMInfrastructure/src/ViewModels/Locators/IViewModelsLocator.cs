/*
 * Resolves view models: instrument view models are looked up by filter type, while the onboarding,
 * gallery, erase, clone stamp and dodge burn view models are returned only as
 * INotifyPropertyChanged.
 */
using System.ComponentModel;
using Common.Infrastructure.Enums;
using Sydalin.DAM.Infrastructure.ViewModels.Instruments;

namespace Sydalin.DAM.Infrastructure.ViewModels.Locators
{
    public interface IViewModelsLocator
    {
        IInstrument GetInstrumentViewModel(FilterType instrumentType);
        void InitViewModels();
        INotifyPropertyChanged GetOnboardingMainViewModel();
        INotifyPropertyChanged GetGalleryViewModel();
        INotifyPropertyChanged GetEraseViewModel();
        INotifyPropertyChanged GetCloneStampViewModel();
        INotifyPropertyChanged GetDodgeBurnViewModel();
    }
}
