/*
 * Computes an exposure value as 2·log2(FNumber) − log2(ExposureTime), taking 1 for a missing
 * value; for example, f/4 at 1/4 s gives 4 + 2 = 6.
 */
using System;
using MiplWrapper;

namespace Common.BatchProcessing.Helpers
{
    public static class BatchExifDataExtensions
    {
        public static double CalcEV(this BatchExifData data)
        {
            var fNum = data.FNumber ?? 1;
            var expTime = data.ExposureTime ?? 1;
            var evVal = (2 * Math.Log(fNum, 2)) - Math.Log(expTime, 2);
            return evVal;
        }
    }
}
