/*
 * Abstract base for batch step view models: the host sets NavgateTo to move to another step with
 * its BatchData, and subclasses react through OnNavigateTo and OnClose.
 */
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Enums;
using Common.MVVM;
using System;

namespace Common.BatchProcessing.ViewModels.Base
{
    public abstract class BatchBaseViewModel : ObservableItem
    {
        public bool IsShowHeader { get; set; }

        public int Height { get; set; }
        public int Width { get; set; }

        public Action<BatchNavigationEnum, BatchData> NavgateTo { get; set; }

        protected BatchBaseViewModel() { }

        public abstract bool IsRawDevelopApply { get; }

        public abstract void OnNavigateTo(BatchData data);
        public abstract void OnClose();

    }
}
