using System.Collections.Concurrent;
using Common.Core.Operations;
using MiplWrapper;

namespace Common.Core.Processing
{
    /// <summary>
    /// Stores extra data about a document needed for the processing
    /// </summary>
    public class ProcessingDocumentData
    {
        /// <summary>
        /// Gets or sets the number of BeginUpdate calls. The queues are created when the number is 0.
        /// </summary>
        public int CountBatchUpdateMode { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingDocumentData"/> class.
        /// </summary>
        public ProcessingDocumentData()
        {
            // Readonly and created once per document, unlike the queues, which are recreated per
            // batch.
            this.LayersSettingsHelper = new RenderSettings.LayersSettingsHelper();
        }
        #region Batch Update Mode

        /// <summary>
        /// The batch update queue of operations.
        /// </summary>
        public ConcurrentQueue<ProcessingOperation> BatchUpdateQueue {get;set;}

        /// <summary>
        /// The low batch update queue of operations.
        /// </summary>
        public ConcurrentQueue<ProcessingOperation> BatchUpdateLowQueue { get; private set; }

        /// <summary>
        /// Begins the update.
        /// </summary>
        public void BeginUpdate()
        {
            // Only the outermost BeginUpdate creates fresh queues, so nested calls share one pair
            // and operations queued by outer calls are kept.
            if (CountBatchUpdateMode == 0)
            {
                BatchUpdateQueue = new ConcurrentQueue<ProcessingOperation>();
                BatchUpdateLowQueue = new ConcurrentQueue<ProcessingOperation>();
            }

            // This counter is never decremented here; the matching end-of-update logic must lower
            // it, or later batches reuse the old queues.
            CountBatchUpdateMode++;
        }
      
        /// <summary>
        /// Cleans the batch update queue.
        /// </summary>
        public void CleanBatchUpdateQueue()
        {
            // Nulls both queues without touching CountBatchUpdateMode. Readers must handle null
            // queues between batches.
            this.BatchUpdateQueue = null;
            this.BatchUpdateLowQueue = null;
        }

        /// <summary>
        /// The layers settings helper.
        /// </summary>
        public readonly RenderSettings.LayersSettingsHelper LayersSettingsHelper;

        #endregion
    }
}
