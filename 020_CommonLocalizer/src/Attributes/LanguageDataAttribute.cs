/*
 * Marks an enum field with a culture and a strings file name, building the CultureInfo from the
 * given code.
 */
using System;
using System.Globalization;

namespace Common.Localizer.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class LanguageDataAttribute : Attribute
    {
        public CultureInfo Culture { get; }
        public string StringsFile { get; }

        public LanguageDataAttribute(string cultureInfoCode, string stringsFile)
        {
            // This runs when the attribute is read through reflection, not at compile time.
            Culture = new CultureInfo(cultureInfoCode);
            StringsFile = stringsFile;
        }
    }
}
