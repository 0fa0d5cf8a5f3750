/*
 * Joins a TranslationHelper on a temporary settings folder to the translator, with a saved culture
 * the translator falls back from, and checks the app-name placeholder and the culture list.
 */
using Common.Localizer;
using Common.Localizer.Helpers;

namespace Sydalin4.Tests.Localizer
{
    public class TranslatorTests
    {
        [Fact]
        public void Shown_strings_get_the_app_name_and_the_saved_culture_falls_back_to_a_shipped_one()
        {
            var settingsFolder = Directory.CreateTempSubdirectory().FullName;
            var helper = new TranslationHelper(settingsFolder, "Sydalin 4");
            // The saved name is not one of the shipped cultures, so the current culture comes out
            // as "en".
            helper.SaveCultureName("xx-YY");

            // As ApplicationBase.InitTranslator joins it.
            Translator.InitTranslateConverter(helper, new ResourceHelper());

            // "<AppName>" is replaced by the name given to the helper above.
            Assert.Equal("Back to Sydalin 4", "Back to <AppName>".Translate());
            Assert.Equal("en", Translator.Instance.GetCurrentCulture().Name);
            Assert.Contains(Translator.Instance.GetCultureInfos(), c => c.Name == "en");
        }
    }
}
