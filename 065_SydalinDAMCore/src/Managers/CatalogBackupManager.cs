using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Logics.Loggers;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Backs the catalog file up beside it, as often as the preferences say: a copy named after the
    /// catalog and the time, with the backup extension. The oldest copies go once the copies pass the
    /// largest backup size set; the newest one stays.
    /// </summary>
    public class CatalogBackupManager
    {
        private const string TimeFormat = "yyyy-MM-dd HH-mm-ss-fff";

        private readonly IPathsProvider _pathsProvider;

        public CatalogBackupManager(IPathsProvider pathsProvider)
        {
            _pathsProvider = pathsProvider;
        }

        /// <summary>
        /// A catalog with no file (plug-in mode keeps it in memory) has nothing to back up.
        /// </summary>
        public void BackUpIfDue(string catalogFilePath)
        {
            var settings = SettingsProvider.DAMSettings;
            if (!File.Exists(catalogFilePath))
            {
                return;
            }

            try
            {
                var folder = new FileInfo(catalogFilePath).Directory;
                var name = Path.GetFileNameWithoutExtension(catalogFilePath);
                var extension = _pathsProvider.SydalinBackupExtension;
                var backups = folder.GetFiles(name + " *" + extension).Where(f => IsBackupOf(name, f)).OrderByDescending(f => f.LastWriteTime).ToList();
                var now = DateTime.Now;
                if (!IsDue(settings.BackupFrequency, backups.FirstOrDefault()?.LastWriteTime, now))
                {
                    return;
                }

                var backup = new FileInfo(Path.Combine(folder.FullName, $"{name} {now.ToString(TimeFormat)}{extension}"));
                File.Copy(catalogFilePath, backup.FullName, true);
                backup.LastWriteTime = now;
                backups.Insert(0, backup);

                long size = 0;
                foreach (var file in backups)
                {
                    size += file.Length;
                    if (size > settings.MaxCacheBackupsSizeInBytes && file != backup)
                    {
                        file.Delete();
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                // A backup that cannot be made does not keep the catalog from opening.
                Log.Warning(e);
            }
        }

        /// <summary>
        /// Only a copy named as this catalog's copies are named: the catalog's name, then the time;
        /// "My Trip 2024-..." is another catalog's copy, not one of "My".
        /// </summary>
        private static bool IsBackupOf(string name, FileInfo file)
        {
            return DateTime.TryParseExact(Path.GetFileNameWithoutExtension(file.Name).Substring(name.Length + 1), TimeFormat,
                CultureInfo.CurrentCulture, DateTimeStyles.None, out _);
        }

        /// <summary>
        /// Daily, weekly and monthly mean the first opening in a new day, week or month.
        /// </summary>
        private static bool IsDue(BackupFrequencyEnum frequency, DateTime? lastBackup, DateTime now)
        {
            if (frequency == BackupFrequencyEnum.Never)
            {
                return false;
            }

            if (lastBackup == null)
            {
                return true;
            }

            var last = lastBackup.Value;
            switch (frequency)
            {
                case BackupFrequencyEnum.Daily:
                    return last.Date < now.Date;
                case BackupFrequencyEnum.Weekly:
                    return StartOfWeek(last) < StartOfWeek(now);
                case BackupFrequencyEnum.Monthly:
                    return last.Year * 12 + last.Month < now.Year * 12 + now.Month;
                default:
                    return true;
            }
        }

        private static DateTime StartOfWeek(DateTime date)
        {
            var firstDay = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            return date.Date.AddDays(-((7 + (date.DayOfWeek - firstDay)) % 7));
        }
    }
}
