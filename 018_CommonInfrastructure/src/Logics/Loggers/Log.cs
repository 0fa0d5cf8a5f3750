using System;
using System.IO;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Logics.Loggers
{
    /// <summary>
    /// The application log. Cloud and Firebase entries have files of their own; offline analytic
    /// events are written one JSON object a line into the offline analytic folder.
    /// </summary>
    public static class Log
    {
        private static readonly ILog ApplicationLog = new FileLog("application.log");
        private static readonly ILog CloudLog = new FileLog("cloud.log");
        private static readonly ILog FirebaseLog = new FileLog("firebase.log");
        private static readonly object OfflineAnalyticLock = new object();
        private static string _offlineAnalyticFile;

        public static void Info(string message) => ApplicationLog.Info(message);

        /// <summary>
        /// The message is built only when it is written.
        /// </summary>
        public static void Info(Func<string> message) => ApplicationLog.Info(message());

        public static void Warning(string message) => ApplicationLog.Warning(message);

        public static void Warning(Exception exception) => ApplicationLog.Warning(exception?.ToString());

        public static void Warning(string message, Exception exception) => ApplicationLog.Warning($"{message}{Environment.NewLine}{exception}");

        public static void Error(string message) => ApplicationLog.Error(message);

        public static void Error(Exception exception) => ApplicationLog.Error(exception?.ToString());

        public static void Error(string message, Exception exception) => ApplicationLog.Error($"{message}{Environment.NewLine}{exception}");

        public static void Fatal(Exception exception) => ApplicationLog.Fatal(exception?.ToString());

        public static void CloudInfo(string message) => CloudLog.Info(message);

        public static void FirebaseInfo(string message) => FirebaseLog.Info(message);

        /// <summary>
        /// Written only while performance profiling is on.
        /// </summary>
        public static void Performance(string message)
        {
            if (LogSettings.IsProfilePerformance)
            {
                ApplicationLog.Performance(message);
            }
        }

        /// <summary>
        /// Written only while performance profiling is on.
        /// </summary>
        public static void PreviewPresetPerformance(string message)
        {
            if (LogSettings.IsProfilePerformance)
            {
                ApplicationLog.PreviewPresetPerformance(message);
            }
        }

        /// <summary>
        /// A new file is started when the current one would grow past the maximum size, so the
        /// sender never finds a file it has to drop as too large.
        /// </summary>
        public static void OfflineAnalyticEvent(string json)
        {
            var line = json + Environment.NewLine;
            lock (OfflineAnalyticLock)
            {
                try
                {
                    var folder = LogSettings.OfflineAnalyticPath;
                    Directory.CreateDirectory(folder);
                    if (_offlineAnalyticFile == null
                        || !File.Exists(_offlineAnalyticFile)
                        || new FileInfo(_offlineAnalyticFile).Length + line.Length > LogSettings.OfflineAnalyticMaxLogSize)
                    {
                        _offlineAnalyticFile = Path.Combine(folder, $"{DateTime.UtcNow:yyyyMMdd_HHmmss_fff}_{Guid.NewGuid():N}.log");
                    }

                    File.AppendAllText(_offlineAnalyticFile, line);
                }
                catch (Exception ex)
                {
                    Warning("Offline analytic event could not be written", ex);
                }
            }
        }
    }
}
