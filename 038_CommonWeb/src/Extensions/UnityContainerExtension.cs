/*
 * Registers the web helpers as singletons in the Unity container through an extension method. It
 * then registers one of two analytics helper implementations, chosen by a logging setting.
 */
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.Helpers;
using Common.Web.Helpers.Hardware;
using Common.Web.Interfaces;
using Unity;

namespace Common.Web.Extensions
{
    public static class UnityContainerExtension
    {
        public static void RegisterWeb(this IUnityContainer container)
        {
            container.RegisterSingleton<ISpecialWebHelper, SpecialWebHelper>()
                .RegisterSingleton<IPushNotificationApiHelper, PushNotificationApiHelper>()
                .RegisterSingleton<IDynamicBannerApiHelper, DynamicBannerApiHelper>()
                .RegisterSingleton<IInternetConnectionMonitor, Infrastructure.Helpers.InternetConnectionMonitor>();

            InitAnalytics(container);
        }

        private static void InitAnalytics(IUnityContainer container)
        {
            // The flag is read once, when RegisterWeb runs, so changing it later does not swap the
            // analytics implementation already registered.
            if (LogSettings.IsLogAnalytic)
            {
                container.RegisterSingleton<IAnalyticsHelper, AnalyticsHelperWithLog>();
                return;
            }

            container.RegisterSingleton<IAnalyticsHelper, AnalyticsHelper>();
        }
    }
}
