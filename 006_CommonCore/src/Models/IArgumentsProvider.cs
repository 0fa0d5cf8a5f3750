/*
 * Exposes an argument array and a bool check for creating default debug settings.
 */
namespace Common.Core.Models
{
	public interface IArgumentsProvider
	{
		string[] Args { get; }
		bool CheckCreateDefaultDebugSettings();
	}
}
