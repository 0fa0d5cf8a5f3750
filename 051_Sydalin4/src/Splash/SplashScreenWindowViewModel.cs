/*
 * Supplies the splash screen's version text, combining the translated word "Version" with the
 * application's about-version, recomputed on every read.
 */
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;

namespace Sydalin4.Splash
{
    public class SplashScreenWindowViewModel : ObservableItem
    {
        public string VersionText => GetVersion();

        private static string GetVersion()
        {
            return $"{"Version".Translate()} {ApplicationHelper.GetAboutVersion()}";
        }
    }
}
