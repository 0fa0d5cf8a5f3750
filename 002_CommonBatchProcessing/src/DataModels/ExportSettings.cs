/*
 * Holds the output file format, colour space, colour depth, compression type and a quality value
 * used for export.
 */
using System;
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.BatchProcessing.DataModels
{
    [Serializable]
    public class ExportSettings
    {
        public FileFormats FileFormat { get; set; }

        public ColorSpaces ColorSpace { get; set; }

        public ColorDepths ColorDepth { get; set; }

        public CompressionTypes CompressionType { get; set; }

        public double Quality { get; set; }
    }
}
