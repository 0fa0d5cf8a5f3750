using Common.Infrastructure.Logics.Loggers;

namespace Sydalin4.Tests.Infrastructure
{
    public class LogTests
    {
        [Fact]
        public void Entries_are_appended_to_the_application_log_with_their_level()
        {
            var marker = Guid.NewGuid().ToString("N");

            Log.Info("started " + marker);
            Log.Warning("warned " + marker, new InvalidOperationException("boom"));

            var lines = File.ReadAllLines(Path.Combine(LogSettings.LogFolder, "application.log"));
            Assert.Contains(lines, l => l.Contains("[INFO]") && l.EndsWith("started " + marker));
            Assert.Contains(lines, l => l.Contains("[WARN]") && l.EndsWith("warned " + marker));
            Assert.Contains(lines, l => l.Contains("InvalidOperationException: boom"));
        }

        [Fact]
        public void Performance_entries_are_written_only_while_profiling_is_on()
        {
            var marker = Guid.NewGuid().ToString("N");

            Log.Performance(marker);

            var file = Path.Combine(LogSettings.LogFolder, "performance.log");
            Assert.False(LogSettings.IsProfilePerformance);
            Assert.False(File.Exists(file) && File.ReadAllText(file).Contains(marker));
        }
    }
}
