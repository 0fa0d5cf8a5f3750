/*
 * Gives the naming panel its letter-case choices and small path helpers for checking an export
 * directory and splitting a chosen file into name and extension.
 */
using Common.BatchProcessing.Enums;
using Common.Files.Helpers;
using Common.Localizer.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Common.BatchProcessing.Models.Settings
{
    public class NamingModel
    {
        public ObservableCollection<KeyValuePair<NamingLetterCase, string>> GetNamingLetterCases()
        {
            return new ObservableCollection<KeyValuePair<NamingLetterCase, string>>
            {
                KeyValuePair.Create(NamingLetterCase.LeaveAsIs, TranslatorExtension.Translate("Leave As It Is")),
                KeyValuePair.Create(NamingLetterCase.LowerCase, TranslatorExtension.Translate("Lower Case")),
                KeyValuePair.Create(NamingLetterCase.UpperCase, TranslatorExtension.Translate("Upper Case"))
            };
        }

        /// <summary>
        /// True only when the directory exists and FileSystemHelper reports it writable; a missing
        /// path returns false before the write check is made.
        /// </summary>
        internal bool ValidateDirectory(string path)
        {
            if (!new DirectoryInfo(path).Exists)
            {
                return false;
            }

            return FileSystemHelper.IsDirectoryWritable(path, false);
        }

        public string GetFileName(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// The result keeps the leading dot, so a file with a ".tif" extension gives ".tif", and a
        /// name with no extension gives an empty string.
        /// </summary>
        public string GetExtension(string path)
        {
            return Path.GetExtension(path);
        }
    }
}
