/*
 * Base for batch models that share one BatchData instance, which subclasses read and replace
 * through the protected field or the virtual Data property.
 */
using Common.BatchProcessing.DataModels;

namespace Common.BatchProcessing.Models.Base
{
    public abstract class BatchBaseModel
    {
        protected BatchData _data;

        public BatchBaseModel(BatchData data)
        {
            _data = data;
        }

        public virtual BatchData Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }
    }
}
