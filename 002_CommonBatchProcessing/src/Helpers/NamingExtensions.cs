/*
 * Builds export file names from NamingSettings. Prefix, base and suffix each add their value, or
 * the source file name for a FileName segment, joined by underscores. The letter case is then
 * applied, and masked names get the format's extension. GetNewMaskedFullName adds a rising (n)
 * marker until the path is free, and IncrementCounter steps every Counter segment.
 */
using System.IO;
using System.Text;
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Enums;
using Common.Files.Export;
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.BatchProcessing.Helpers
{
    public static class NamingExtensions
    {
        public static void IncrementCounter(this NamingSettings settings)
        {
            if (settings.Base.Type == NamingType.Counter)
            {
                settings.Base.IncrementCounter();
            }

            if (settings.Prefix.Type == NamingType.Counter)
            {
                settings.Prefix.IncrementCounter();
            }

            if (settings.Suffix.Type == NamingType.Counter)
            {
                settings.Suffix.IncrementCounter();
            }
        }

        public static string GetExampleName(this NamingSettings settings, string fileName)
        {
            var builder = new StringBuilder();

            // For example, prefix CustomText 'trip', base FileName and suffix CustomText 'hdr' on
            // 'IMG_5' give 'trip_IMG_5_hdr', or 'TRIP_IMG_5_HDR' under UpperCase.
            builder = AddSegmentValue(builder, settings.Prefix, fileName);
            builder = AddSegmentValue(builder, settings.Base, fileName);
            builder = AddSegmentValue(builder, settings.Suffix, fileName);

            // If no segment wrote anything, the source file name is used before casing.
            return SetLetterCase(settings.LetterCase, builder.Length == 0 ? fileName : builder.ToString());
        }

        public static string GetMaskedName(this NamingSettings settings, string fileName, FileFormats format)
        {
            var builder = new StringBuilder();

            builder = AddSegmentValue(builder, settings.Prefix, fileName);
            builder = AddSegmentValue(builder, settings.Base, fileName);
            builder = AddSegmentValue(builder, settings.Suffix, fileName);

            return SetLetterCase(settings.LetterCase, builder.Length == 0 ? fileName : builder.ToString()) + FileFormatToFileExtension.GetFileExtension(format);
        }

        public static string GetMaskedFullName(this NamingSettings settings, string fileName, FileFormats format)
        {
            // Path.Combine throws if ExportDirectory is null.
            return Path.Combine(settings.ExportDirectory, settings.GetMaskedName(fileName, format));
        }

        public static string GetNewMaskedFullName(this NamingSettings settings, string fileName, FileFormats format)
        {
            var number = 0;
            var result = string.Empty;
            do
            {
                // The marker rides on the source name, so it lands wherever a FileName segment
                // puts it. Base FileName on 'IMG' tries 'IMG(0)', then 'IMG(1)', each plus the
                // extension; the unmarked name is never returned.
                result = settings.GetMaskedFullName($"{fileName}({number})", format);
                // Equal results mean no segment uses the file name, so the marker had no effect
                // and is appended after the whole name instead.
                if (result == settings.GetMaskedFullName(fileName, format))
                {
                    result = Path.Combine(settings.ExportDirectory, settings.GetExampleName(fileName) + $"({number})" + FileFormatToFileExtension.GetFileExtension(format));
                }
                number++;
            }
            while (File.Exists(result));
            return result;
        }

        private static StringBuilder AddSegmentValue(StringBuilder builder, Models.Settings.NamingSegment segment, string fileName)
        {
            // An underscore goes in only after something is written and before a segment that is
            // not None, so a None segment never adds a separator of its own.
            if (builder.Length > 0 && (segment.Type != NamingType.None))
            {
                builder.Append("_");
            }

            if (segment.Type == NamingType.FileName)
            {
                return builder.Append(fileName);
            }

            return builder.Append(segment.Value);
        }

        private static string SetLetterCase(NamingLetterCase letterCase, string value)
        {
            // Any case other than LowerCase or UpperCase returns the text unchanged; both
            // conversions use the current culture.
            return letterCase switch
            {
                NamingLetterCase.LowerCase => value.ToLower(),
                NamingLetterCase.UpperCase => value.ToUpper(),
                _ => value,
            };
        }
    }
}
