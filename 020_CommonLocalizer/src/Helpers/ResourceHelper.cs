using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Common.Localizer.Helpers
{
    /// <summary>
    /// Reads the strings files embedded in this assembly. Each entry is a line
    /// "key" = "value"; with \" \\ and \n escapes; other lines are ignored.
    /// </summary>
    public class ResourceHelper
    {
        private static readonly Regex EntryRegex = new Regex(@"^\s*""((?:[^""\\]|\\.)*)""\s*=\s*""((?:[^""\\]|\\.)*)""\s*;", RegexOptions.Compiled);
        private static readonly Regex EscapeRegex = new Regex(@"\\(.)", RegexOptions.Compiled);

        private readonly Assembly _assembly = typeof(ResourceHelper).Assembly;

        public bool HasStrings(string stringsFile)
        {
            return _assembly.GetManifestResourceInfo(stringsFile) != null;
        }

        /// <summary>
        /// Returns null when the file is not shipped.
        /// </summary>
        public Dictionary<string, string> LoadStrings(string stringsFile)
        {
            using var stream = _assembly.GetManifestResourceStream(stringsFile);
            if (stream == null)
            {
                return null;
            }

            var strings = new Dictionary<string, string>();
            using var reader = new StreamReader(stream, Encoding.UTF8);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var match = EntryRegex.Match(line);
                if (match.Success)
                {
                    strings[Unescape(match.Groups[1].Value)] = Unescape(match.Groups[2].Value);
                }
            }

            return strings;
        }

        private static string Unescape(string text)
        {
            return EscapeRegex.Replace(text, x => x.Groups[1].Value == "n" ? "\n" : x.Groups[1].Value);
        }
    }
}
