/*
 * Holds the target width and height, the resize type and the IsSuppressEnlarge flag.
 */
using System;
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.BatchProcessing.DataModels
{
    [Serializable]
    public class ResizeSettings
    {
        public bool IsSuppressEnlarge { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public ResizeTypes ResizeType { get; set; }
    }
}
