using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.Localizer.Enums;
using Common.Localizer.Helpers;

namespace Common.Localizer
{
    /// <summary>
    /// Holds the strings of the current language. A key with no entry is shown as is, so the
    /// English source text is its own default.
    /// </summary>
    public class Translator
    {
        private const TranslationLanguagesEnum DefaultLanguage = TranslationLanguagesEnum.English;

        private static Translator _instance;

        private readonly TranslationHelper _translationHelper;
        private readonly ResourceHelper _resourceHelper;
        private Dictionary<string, string> _strings = new Dictionary<string, string>();
        private CultureInfo _currentCulture;

        /// <summary>
        /// Until InitTranslateConverter is called every key is returned untranslated.
        /// </summary>
        public static Translator Instance => _instance ??= new Translator(null, null);

        private Translator(TranslationHelper translationHelper, ResourceHelper resourceHelper)
        {
            _translationHelper = translationHelper;
            _resourceHelper = resourceHelper;
            _currentCulture = DefaultLanguage.GeLanguageData().Culture;
        }

        public static void InitTranslateConverter(TranslationHelper translationHelper, ResourceHelper resourceHelper)
        {
            _instance = new Translator(translationHelper, resourceHelper);
            _instance.LoadCulture(translationHelper.LoadCultureName());
        }

        public CultureInfo GetCurrentCulture() => _currentCulture;

        /// <summary>
        /// The cultures whose strings file is shipped.
        /// </summary>
        public IEnumerable<CultureInfo> GetCultureInfos()
        {
            return GetAvailableLanguages().Select(x => x.Culture).ToList();
        }

        public void SaveCulture(CultureInfo culture)
        {
            _translationHelper?.SaveCultureName(culture?.Name);
            LoadCulture(culture?.Name);
        }

        public string Translate(string key)
        {
            if (key == null)
            {
                return null;
            }

            var text = _strings.TryGetValue(key, out var value) ? value : key;
            return _translationHelper != null ? _translationHelper.InsertAppName(text) : text;
        }

        /// <summary>
        /// Picks the saved culture, else the system UI culture, else English, among the shipped
        /// languages, and loads its strings.
        /// </summary>
        private void LoadCulture(string cultureName)
        {
            var languages = GetAvailableLanguages().ToList();
            var language = languages.FirstOrDefault(x => x.Culture.Name == cultureName)
                ?? languages.FirstOrDefault(x => x.Culture.Name == CultureInfo.CurrentUICulture.Name)
                ?? languages.FirstOrDefault(x => x.Culture.TwoLetterISOLanguageName == CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                ?? DefaultLanguage.GeLanguageData();

            _currentCulture = language.Culture;
            _strings = _resourceHelper?.LoadStrings(language.StringsFile) ?? new Dictionary<string, string>();
        }

        private IEnumerable<Attributes.LanguageDataAttribute> GetAvailableLanguages()
        {
            return System.Enum.GetValues<TranslationLanguagesEnum>()
                .Select(x => x.GeLanguageData())
                .Where(x => _resourceHelper == null ? x.Culture.Name == DefaultLanguage.GeLanguageData().Culture.Name : _resourceHelper.HasStrings(x.StringsFile));
        }
    }
}
