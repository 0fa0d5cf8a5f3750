using System.IO;

namespace Common.Localizer.Helpers
{
    /// <summary>
    /// Keeps the chosen culture in the application settings folder and puts the application name
    /// into translated text.
    /// </summary>
    public class TranslationHelper
    {
        private const string AppNamePlaceholder = "<AppName>";
        private const string LanguageFileName = "language";

        private readonly string _languageFilePath;
        private readonly string _appName;

        public TranslationHelper(string appSettingsFolder, string appName)
        {
            _languageFilePath = Path.Combine(appSettingsFolder, LanguageFileName);
            _appName = appName;
        }

        /// <summary>
        /// Returns null when no culture was saved.
        /// </summary>
        public string LoadCultureName()
        {
            return File.Exists(_languageFilePath) ? File.ReadAllText(_languageFilePath).Trim() : null;
        }

        public void SaveCultureName(string cultureName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_languageFilePath));
            File.WriteAllText(_languageFilePath, cultureName ?? string.Empty);
        }

        public string InsertAppName(string text)
        {
            return text.Replace(AppNamePlaceholder, _appName);
        }
    }
}
