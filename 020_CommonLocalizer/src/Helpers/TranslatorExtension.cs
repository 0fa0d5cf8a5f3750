using System;
using System.Windows.Markup;

namespace Common.Localizer.Helpers
{
    /// <summary>
    /// XAML markup extension that gives the translation of its key.
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class TranslatorExtension : MarkupExtension
    {
        private readonly string _key;

        public TranslatorExtension(string key)
        {
            _key = key;
        }

        public override object ProvideValue(IServiceProvider serviceProvider) => Translate(_key);

        public static string Translate(string key) => Translator.Instance.Translate(key);
    }
}
