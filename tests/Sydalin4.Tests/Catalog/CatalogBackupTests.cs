/*
 * Checks when opening a catalog writes a .sydalinbak copy beside it, and which copies are deleted
 * to stay within the set size. Each Open restarts the session, so the managers start afresh over
 * the same files, and then initialises them for the given catalog path. Copies are made older by
 * moving their LastWriteTime back, which is also the order Backups lists them in.
 */
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Providers;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin4.Tests.Catalog
{
    public class CatalogBackupTests
    {
        /// <summary>A new program run that opens the catalog.</summary>
        private static Task Open(CatalogSession session, string catalogPath)
        {
            session.Restart();
            return session.Resolve().InitManagersAsync(new CatalogPathCreator(new DAMPathsProvider("Sydalin4"), null, null, catalogPath));
        }

        /// <summary>
        /// Oldest first, so index 0 is the oldest copy and the last index is the newest.
        /// </summary>
        private static FileInfo[] Backups(string catalogPath) =>
            new FileInfo(catalogPath).Directory.GetFiles("*.sydalinbak").OrderBy(f => f.LastWriteTime).ToArray();

        [Fact]
        public async Task A_daily_backup_is_made_at_the_first_opening_of_a_day_and_the_oldest_go_past_the_set_size()
        {
            using var session = new CatalogSession();
            var catalogPath = Path.Combine(session.Folder, "Catalog", "My.sydalin");
            SettingsProvider.DAMSettings.BackupFrequency = BackupFrequencyEnum.Daily;

            await Open(session, catalogPath);
            var first = Assert.Single(Backups(catalogPath));
            Assert.Equal(File.ReadAllText(catalogPath), File.ReadAllText(first.FullName));
            await Open(session, catalogPath);
            // A second opening on the same day makes no new copy.
            Assert.Single(Backups(catalogPath));

            // Two days back makes the next opening count as a new day.
            first.LastWriteTime = DateTime.Now.AddDays(-2);
            await Open(session, catalogPath);
            Assert.Equal(2, Backups(catalogPath).Length);

            // Room for two copies: a third made a day later drops the oldest.
            SettingsProvider.DAMSettings.MaxCacheBackupsSizeInBytes = 2 * first.Length;
            // While the catalog is unchanged, every copy has the length of the first, so three
            // copies exceed the limit of two and the oldest, first, must go.
            Backups(catalogPath)[1].LastWriteTime = DateTime.Now.AddDays(-1);
            await Open(session, catalogPath);
            var kept = Backups(catalogPath);
            Assert.Equal(2, kept.Length);
            Assert.DoesNotContain(first.Name, kept.Select(f => f.Name));

            // Never makes none, however long ago the last one was.
            SettingsProvider.DAMSettings.BackupFrequency = BackupFrequencyEnum.Never;
            // kept[1] is the newest copy, and two months would call for a daily copy, so an
            // unchanged count shows Never at work.
            kept[1].LastWriteTime = DateTime.Now.AddMonths(-2);
            await Open(session, catalogPath);
            Assert.Equal(2, Backups(catalogPath).Length);
        }

        [Fact]
        public async Task The_backup_of_a_catalog_leaves_out_the_copies_of_another_whose_name_begins_with_its_own()
        {
            using var session = new CatalogSession();
            var myPath = Path.Combine(session.Folder, "Catalog", "My.sydalin");
            var tripPath = Path.Combine(session.Folder, "Catalog", "My Trip.sydalin");
            SettingsProvider.DAMSettings.BackupFrequency = BackupFrequencyEnum.Daily;

            // "My Trip" backed up today does not stand for a backup of "My" today.
            await Open(session, tripPath);
            var trip = Assert.Single(Backups(tripPath));
            await Open(session, myPath);
            // Both catalogs share the folder, so Backups also lists the copy of "My Trip"; the
            // predicate picks out the copy of "My".
            var my = Assert.Single(Backups(myPath), f => f.Name != trip.Name);

            // Room for one copy: the next one of "My" drops its older one, not the copy of "My Trip".
            SettingsProvider.DAMSettings.MaxCacheBackupsSizeInBytes = my.Length;
            my.LastWriteTime = DateTime.Now.AddDays(-2);
            await Open(session, myPath);
            var kept = Backups(myPath).Select(f => f.Name).ToArray();
            // The two left are the copy of "My Trip" and the new copy of "My".
            Assert.Equal(2, kept.Length);
            Assert.Contains(trip.Name, kept);
            Assert.DoesNotContain(my.Name, kept);
        }
    }
}
