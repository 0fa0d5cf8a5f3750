using System.Collections.Generic;
using System.Diagnostics;
using Common.Infrastructure.Interfaces.Loggers;

namespace Common.Infrastructure.Logics.Loggers
{
    /// <summary>
    /// Collects the messages of one render trace, each with the time since the trace started, and
    /// writes them as one performance entry.
    /// </summary>
    internal class RenderTimeLogger : IRenderTimeLogger
    {
        private readonly object _lock = new object();
        private readonly List<string> _messages = new List<string>();
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();

        public void AppendMessage(string message)
        {
            lock (_lock)
            {
                _messages.Add($"{_stopwatch.ElapsedMilliseconds} ms \t{message}");
            }
        }

        public void WriteLog(bool stopTrace = true)
        {
            string text;
            lock (_lock)
            {
                if (stopTrace)
                {
                    _stopwatch.Stop();
                }

                _messages.Add($"{_stopwatch.ElapsedMilliseconds} ms \t{(stopTrace ? "render end" : "render")}");
                text = string.Join(" | ", _messages);
                _messages.Clear();
            }

            Log.Performance(text);
        }
    }
}
