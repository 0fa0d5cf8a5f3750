using System;

namespace Common.Infrastructure.DataModels.Abstract
{
    /// <summary>
    /// Receives progress as a percentage; derived reporters decide where it is shown.
    /// </summary>
    public abstract class ProgressReporter : IProgress<double>
    {
        public void Report(double progressPercentage) => ReportProgress(progressPercentage);

        protected abstract void ReportProgress(double progressPercentage);
    }
}
