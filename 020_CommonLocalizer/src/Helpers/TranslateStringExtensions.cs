/*
 * Lets code translate a key string through the shared Translator.
 */
namespace Common.Localizer.Helpers
{
    public static class TranslateStringExtensions
    {
        public static string Translate(this string key) => Translator.Instance.Translate(key);
    }
}
