/*
 * Holds the single sharpen type chosen for the batch.
 */
using System;
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.BatchProcessing.DataModels
{
    [Serializable]
    public class SharpenSettings
    {
        public SharpenTypes SharpenType { get; set; }
    }
}
