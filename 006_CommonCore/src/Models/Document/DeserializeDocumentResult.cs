/*
 * Carries the outcome of reading a saved document in one immutable object: the error constructor
 * sets only the failure fields, and the success constructor sets every field, with ErrorCode OK
 * and IsSuccess true.
 */
using System.Collections.Generic;
using Common.Core.DataModels.History;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Document
{
    /// <summary>
    /// Outcome of reading a saved document: its info and history, or the error that stopped it.
    /// </summary>
    public class DeserializeDocumentResult : IDeserializeDocumentResult
    {
        /// <summary>
        /// Leaves IsSuccess false, ImagePath, DocumentInfo and CacheManager null, and
        /// ActiveHistoryStepIndex 0.
        /// </summary>
        public DeserializeDocumentResult(DocumentErrorsEnum errorCode, string errorInfo)
        {
            ErrorCode = errorCode;
            ErrorInfo = errorInfo;
            // An empty list rather than null, so callers may count or loop over the steps of a
            // failed result.
            HistorySteps = new List<HistoryStepInfo>();
        }

        public DeserializeDocumentResult(string imagePath, IDocumentInfo documentInfo, List<HistoryStepInfo> historySteps,
            ICacheManager cacheManager, int activeHistoryStepIndex)
        {
            IsSuccess = true;
            ErrorCode = DocumentErrorsEnum.OK;
            ErrorInfo = string.Empty;
            ImagePath = imagePath;
            DocumentInfo = documentInfo;
            HistorySteps = historySteps;
            CacheManager = cacheManager;
            // Index into historySteps, stored as given with no range check here.
            ActiveHistoryStepIndex = activeHistoryStepIndex;
        }

        public bool IsSuccess { get; }
        public DocumentErrorsEnum ErrorCode { get; }
        public string ErrorInfo { get; }
        public string ImagePath { get; }
        public IDocumentInfo DocumentInfo { get; }
        public List<HistoryStepInfo> HistorySteps { get; }
        public ICacheManager CacheManager { get; }
        public int ActiveHistoryStepIndex { get; }
    }
}
