/*
 * Calls a step can make back into its host: step forward or back, store a catalog path and
 * folders, register a progress callback, finish, send analytics.
 */
using Sydalin.DAM.Onboarding.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Infrastructure.Logics.Special;

namespace Sydalin.DAM.Onboarding.Interfaces
{
    public interface IOnboardingItemsCallBack
    {
        void Next();
        void Back();
        void LoadFolders(List<ImageFolderModel> folders);
        void SetLoadProgressCallBack(System.Action<double> progressCallBack);
        void SetNewCatalogPath(string path);
        void FinishOnboarding();
        Task SendAnalyticsEvent(AnalyticsEventsEnum analyticsEvent);
    }
}
