/*
 * Creates a typed load result from a success flag, error code, message and document.
 */
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.History
{
	public interface ILoadDocumentResultFactory<T> where T : IImageDocument
	{
		ILoadDocumentResult<T> CreateResult(bool success, DocumentErrorsEnum errorCode, string ErrorMessage, T document);
	}
}
