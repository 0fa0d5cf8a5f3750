/*
 * Immutable outcome of loading a document of type T. The constructor stores its four values as
 * given, and nothing ties IsSuccess to ErrorCode or requires a Document when loading failed.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Document
{
    public class LoadDocumentResult<T> : ILoadDocumentResult<T> where T : IImageDocument
    {
        public LoadDocumentResult(bool isSuccess, DocumentErrorsEnum errorCode, string errorInfo, T document)
        {
            IsSuccess = isSuccess;
            ErrorCode = errorCode;
            ErrorInfo = errorInfo;
            Document = document;
        }

        public bool IsSuccess { get; }
        public DocumentErrorsEnum ErrorCode { get; }
        public string ErrorInfo { get; }
        public T Document { get; }
    }
}
