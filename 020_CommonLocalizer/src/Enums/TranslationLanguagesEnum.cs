/*
 * Lists the supported translation languages and tags each one with its culture code and strings
 * file. The extension method finds that tag for a value by looking up the enum member with the
 * value's name.
 */
using Common.Infrastructure.Helpers;
using Common.Localizer.Attributes;

namespace Common.Localizer.Enums
{
    public enum TranslationLanguagesEnum
    {
        /// <summary>
        /// English is pinned to zero, so default(TranslationLanguagesEnum) and any unset field mean
        /// English; the later values count up from it.
        /// </summary>
        [LanguageData("en", "en.strings")]
        English = 0,
        [LanguageData("de", "de.strings")]
        Deutch,
        [LanguageData("es", "es.strings")]
        Spanish,
        [LanguageData("fr", "fr.strings")]
        French,
        [LanguageData("it", "it.strings")]
        Italian,
        [LanguageData("ja", "ja.strings")]
        Japanese,
        [LanguageData("ko", "ko.strings")]
        Korean,
        [LanguageData("pt", "pt.strings")]
        Portuguese,
        [LanguageData("nl", "nl.strings")]
        Dutch,
        [LanguageData("zh-Hans", "zh-Hans.strings")]
        ChineseSimplified,
        [LanguageData("zh-Hant", "zh-Hant.strings")]
        ChineseTraditional,
        [LanguageData("uk", "uk.strings")]
        Ukrainian,
        [LanguageData("pl", "pl.strings")]
        Polish,
        [LanguageData("nb", "nb.strings")]
        Norwegian,
        [LanguageData("sv", "sv.strings")]
        Swedish,
        [LanguageData("da", "da.strings")]
        Danish,
        [LanguageData("cs-CZ", "cs-CZ.strings")]
        Czech,
    }

    public static class TranslationExtensions
    {
        public static LanguageDataAttribute GeLanguageData(this TranslationLanguagesEnum enumValue)
        {
            // A value with no named member, such as a cast of 99, has the name "99" and gets an
            // empty member array here.
            var value = typeof(TranslationLanguagesEnum).GetMember(enumValue.ToString());
            return AttributeHelper.GetAttribute<LanguageDataAttribute>(value);
        }
    }
}
