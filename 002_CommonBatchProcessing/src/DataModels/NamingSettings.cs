/*
 * Holds the prefix, base and suffix segments that NamingExtensions joins in that order, the letter
 * case applied to the joined name, the export directory and an overwrite flag.
 */
using System;
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Models.Settings;

namespace Common.BatchProcessing.DataModels
{
    [Serializable]
    public class NamingSettings
    {
        public NamingSegment Prefix { get; set; }

        public NamingSegment Base { get; set; }

        public NamingSegment Suffix { get; set; }

        public NamingLetterCase LetterCase { get; set; }

        public string ExportDirectory { get; set; }

        public bool IsOverwriteWithoutWarning { get; set; }
    }
}
