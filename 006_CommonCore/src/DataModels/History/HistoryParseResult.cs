using Common.Core.Interfaces.History;
using Common.Infrastructure.Enums;

namespace Common.Core.DataModels.History
{
    /// <summary>
    /// Outcome of reading a history step: an error code with its message.
    /// </summary>
    public class HistoryParseResult : IHistoryParseResult
    {
        public HistoryParseResult(DocumentErrorsEnum errorCode, string errorInfo)
        {
            ErrorCode = errorCode;
            ErrorInfo = errorInfo;
        }

        public bool IsSuccess => ErrorCode == DocumentErrorsEnum.Success;
        public DocumentErrorsEnum ErrorCode { get; set; }
        public string ErrorInfo { get; set; }
    }
}
