/*
 * Writes entries through the static Log and reads them back from the log files in
 * LogSettings.LogFolder, checking each entry's level tag. It also checks that performance entries
 * appear only while profiling is switched on. The settings file that switches profiling on is
 * restored afterwards, so later tests find profiling off.
 */
using Common.Infrastructure.Logics.Loggers;

namespace Sydalin4.Tests.Infrastructure
{
    public class LogTests
    {
        [Fact]
        public void Entries_are_appended_to_the_application_log_with_their_level()
        {
            // A unique marker lets the test find its own lines in a log file that other runs also
            // write to.
            var marker = Guid.NewGuid().ToString("N");

            Log.Info("started " + marker);
            Log.Warning("warned " + marker, new InvalidOperationException("boom"));

            var lines = File.ReadAllLines(Path.Combine(LogSettings.LogFolder, "application.log"));
            // EndsWith checks that the message closes the line after the level tag.
            Assert.Contains(lines, l => l.Contains("[INFO]") && l.EndsWith("started " + marker));
            Assert.Contains(lines, l => l.Contains("[WARN]") && l.EndsWith("warned " + marker));
            // The exception's type and message are also written, possibly on a line of their own,
            // so they are searched for separately.
            Assert.Contains(lines, l => l.Contains("InvalidOperationException: boom"));
        }

        [Fact]
        public void Performance_entries_are_written_only_while_profiling_is_on()
        {
            var off = Guid.NewGuid().ToString("N");
            var on = Guid.NewGuid().ToString("N");
            var file = Path.Combine(LogSettings.LogFolder, "performance.log");
            var settings = Path.Combine(LogSettings.LogFolder, "LogSettings.json");
            Directory.CreateDirectory(LogSettings.LogFolder);
            var previous = File.Exists(settings) ? File.ReadAllText(settings) : null;
            // A precondition: the entry below must be written while profiling is off.
            Assert.False(LogSettings.IsProfilePerformance);

            // Written while profiling is off, so it must not appear in the performance log.
            Log.Performance(off);
            try
            {
                // Profiling is switched on by the log settings file read at start.
                File.WriteAllText(settings, "{\"IsProfilePerformance\": true}");
                LogSettings.Initialize();
                Log.Performance(on);
            }
            finally
            {
                // Profiling is switched off and re-read before the file is deleted, because
                // nothing re-reads the settings after a delete.
                File.WriteAllText(settings, "{\"IsProfilePerformance\": false}");
                LogSettings.Initialize();
                if (previous == null)
                {
                    File.Delete(settings);
                }
                else
                {
                    File.WriteAllText(settings, previous);
                    LogSettings.Initialize();
                }
            }

            // Only the entry written while profiling was on is present.
            var lines = File.ReadAllLines(file);
            Assert.Contains(lines, l => l.Contains("[PERF]") && l.EndsWith(on));
            Assert.DoesNotContain(lines, l => l.Contains(off));
        }
    }
}
