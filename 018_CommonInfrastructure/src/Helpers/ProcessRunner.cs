/*
 * Both overloads return whatever Process.Start returns; the path overload builds its start info
 * and passes it to the other.
 */
using System.Diagnostics;

namespace Common.Infrastructure.Helpers
{
    public static class ProcessRunner
    {
        public static Process Start(ProcessStartInfo startInfo)
        {
            return Process.Start(startInfo);
        }

        public static Process Start(string path, bool useShellExecute)
        {
            return Start(new ProcessStartInfo(path) { UseShellExecute = useShellExecute });
        }
    }
}
