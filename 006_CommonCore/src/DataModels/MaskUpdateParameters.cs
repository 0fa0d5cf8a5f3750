using System;
using Common.Core.Interfaces;

namespace Common.Core.DataModels
{
    /// <summary>
    /// A mask change of a layer or filter and how its result is kept.
    /// </summary>
    public class MaskUpdateParameters
    {
        public MaskUpdateParameters(IProcessingManager processingManager, ILayout layout, Guid maskState, bool isUpdateOnlyPreview, bool isCacheMask)
        {
            ProcessingManager = processingManager;
            Layout = layout;
            MaskState = maskState;
            IsUpdateOnlyPreview = isUpdateOnlyPreview;
            IsCacheMask = isCacheMask;
        }

        public IProcessingManager ProcessingManager { get; }
        public ILayout Layout { get; }
        public Guid MaskState { get; }
        public bool IsUpdateOnlyPreview { get; }
        public bool IsCacheMask { get; }
    }
}
