/*
 * Groups the bracket view models, the batch settings, the bracketing mode and a filters preset
 * into one object with settable properties.
 */
using System.Collections.Generic;
using Common.BatchProcessing.ViewModels;
using Common.Core.Interfaces.Filters;

namespace Common.BatchProcessing.DataModels
{
    public class BatchData
    {
        public IEnumerable<BracketViewModel> Brackets { get; set; }

        public BatchSettings Settings { get; set; }

        public BracketSettings BracketSettings { get; set; }

        public IFiltersGroupDTO Preset { get; set; }
    }
}
