/*
 * Something that runs, reports whether it is running, and can be restarted or stopped.
 */
namespace Common.Core.Interfaces {
	public interface IRestartable {
		bool IsRunning { get; }
		void Restart();
		void Stop();
	}
}
