/*
 * Returns an events object by its type T, which must be a reference type.
 */
namespace Common.Infrastructure.Interfaces
{
	public interface IEventMediatorContainer
	{
		T GetEvents<T>() where T : class;
	}
}
