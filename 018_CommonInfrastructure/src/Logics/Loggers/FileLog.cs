using System;
using System.IO;
using System.Threading;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Logics.Loggers
{
    /// <summary>
    /// Appends one line per entry (time, level, thread, message) to a file in the log folder.
    /// Performance entries go to a file of their own. A failed write is dropped, so logging never
    /// breaks the caller.
    /// </summary>
    internal class FileLog : ILog
    {
        private readonly string _fileName;
        private readonly object _lock = new object();

        public FileLog(string fileName)
        {
            _fileName = fileName;
        }

        public void Error(string message) => Write(_fileName, "ERROR", message);

        public void Fatal(string message) => Write(_fileName, "FATAL", message);

        public void Info(string message) => Write(_fileName, "INFO", message);

        public void Performance(string message) => Write("performance.log", "PERF", message);

        public void PreviewPresetPerformance(string message) => Write("preview_preset_performance.log", "PERF", message);

        public void Warning(string message) => Write(_fileName, "WARN", message);

        private void Write(string fileName, string level, string message)
        {
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] [{Thread.CurrentThread.ManagedThreadId}] {message}{Environment.NewLine}";
            lock (_lock)
            {
                try
                {
                    Directory.CreateDirectory(LogSettings.LogFolder);
                    File.AppendAllText(Path.Combine(LogSettings.LogFolder, fileName), line);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
