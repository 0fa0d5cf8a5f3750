/*
 * Aggregates the six serializable settings groups of a batch: export, naming, HDR, presets, resize
 * and sharpen, each null until assigned.
 */
using System;
using Common.Core.DataModels;

namespace Common.BatchProcessing.DataModels
{
    [Serializable]
    public class BatchSettings
    {
        public ExportSettings ExportSettings { get; set; }

        public NamingSettings NamingSettings { get; set; }

        public BatchHDRSettings HDRSettings { get; set; }

        public PresetsSettings PresetsSettings { get; set; }

        public ResizeSettings ResizeSettings { get; set; }

        public SharpenSettings SharpenSettings { get; set; }
    }
}
