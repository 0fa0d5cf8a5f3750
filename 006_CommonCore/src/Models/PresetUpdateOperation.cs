/*
 * Pairs a preset update request with a TaskCompletionSource, so whoever runs the update can finish
 * it later while the requester awaits GetTask. IsCanceled only reads the request's token and does
 * not complete the task.
 */
using System;
using System.Threading.Tasks;
using Common.Core.DataModels;

namespace Common.Core.Models
{
    internal class PresetUpdateOperation
    {
        private readonly TaskCompletionSource<PresetUpdateResult> _completionSource;

        public PresetUpdateDTO UpdateData { get; }
        public bool IsCanceled => UpdateData.CancellationToken.IsCancellationRequested;

        public PresetUpdateOperation(PresetUpdateDTO updateData)
        {
            _completionSource = new TaskCompletionSource<PresetUpdateResult>();
            UpdateData = updateData;
        }

        /// <summary>
        /// SetResult, Error and Cancel each complete the task. Once one of them has run, calling
        /// any of them again throws InvalidOperationException.
        /// </summary>
        public void SetResult(PresetUpdateResult updateResult)
        {
            _completionSource.SetResult(updateResult);
        }

        public void Error(Exception exception)
        {
            _completionSource.SetException(exception);
        }
        
        public void Cancel()
        {
            _completionSource.SetCanceled();
        }

        public Task<PresetUpdateResult> GetTask()
        {
            return _completionSource.Task;
        }
    }
}
