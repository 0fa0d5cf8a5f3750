using System;

namespace Common.Infrastructure.Helpers
{
    public static class PlatformHelper
    {
        /// <summary>
        /// The number of logical processors of the machine.
        /// </summary>
        public static int ProcessorCount => Environment.ProcessorCount;
    }
}
