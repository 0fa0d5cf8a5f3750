/*
 * Signals that a document was updated, optionally with a guid string.
 */
namespace Common.Core.Interfaces
{
	public interface IBindManager
	{
		void DocumentUpdated(string guid = null);
	}
}
