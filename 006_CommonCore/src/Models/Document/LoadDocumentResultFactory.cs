/*
 * Creates a LoadDocumentResult from the given values unchanged, so code that holds an
 * ILoadDocumentResultFactory can build results without naming the concrete type.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Document
{
    public class LoadDocumentResultFactory<T> : ILoadDocumentResultFactory<T> where T : IImageDocument
    {
        public ILoadDocumentResult<T> CreateResult(bool success, DocumentErrorsEnum errorCode, string ErrorMessage, T document)
        {
            return new LoadDocumentResult<T>(success, errorCode, ErrorMessage, document);
        }
    }
}
