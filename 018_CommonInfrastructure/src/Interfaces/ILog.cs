/*
 * Internal logging contract, visible only inside its assembly, with one string-message method per
 * level, including two performance levels.
 */
namespace Common.Infrastructure.Interfaces
{
	interface ILog
	{
		void Error(string message);
		void Fatal(string message);
		void Info(string message);
		void Performance(string message);
		void PreviewPresetPerformance(string message);
		void Warning(string message);
	}
}
