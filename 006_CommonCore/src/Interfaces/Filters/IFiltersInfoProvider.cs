/*
 * Supplies the filters information as a raw byte array.
 */
namespace Common.Core.Interfaces.Filters
{
	public interface IFiltersInfoProvider
	{
		byte[] GetFiltersInfo();
	}
}
