/*
 * Builds the splash window's version label by joining the translated "version" word, a space and
 * the application's about-version.
 */
using Common.Infrastructure.Logics;
using Common.MVVM;
using Common.Localizer.Helpers;

namespace SydalinAI.Splash
{
    public class SplashScreenWindowViewModel : ObservableItem
    {
        public string VersionText
        {
            get
            {
                // Rebuilt on each read; nothing is cached.
                return GetVersion();
            }
        }

        private static string GetVersion()
        {
            return "version".Translate() + " " + ApplicationHelper.GetAboutVersion();
        }
    }
}
