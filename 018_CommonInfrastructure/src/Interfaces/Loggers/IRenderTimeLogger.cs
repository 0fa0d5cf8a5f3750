/*
 * Declares a logger that collects appended messages and then writes the log.
 */
namespace Common.Infrastructure.Interfaces.Loggers
{
    public interface IRenderTimeLogger
    {
        void AppendMessage(string message);
        void WriteLog(bool stopTrace = true);
    }
}
