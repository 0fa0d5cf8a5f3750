/*
 * Result of deserializing a history step, adding two settable values to the base parse result.
 */
using Common.Core.DataModels.History;
using Common.Core.Interfaces.History;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.HistoryStep
{
    public class DeserializeHistoryStepResult : HistoryParseResult, IDeserializeHistoryStepResult
    {
        /// <summary>
        /// Only the error fields are set here, so both properties start at 0 and false.
        /// </summary>
        public DeserializeHistoryStepResult(DocumentErrorsEnum errorCode, string errorInfo) : base(errorCode, errorInfo)
        {
        }

        public int CurrentLayerPosition { get; set; }

        public bool OrientationCanged { get; set; }
    }
}
