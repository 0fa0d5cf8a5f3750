using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using Common.Infrastructure.Common.ProcessHelper.Types;

namespace Common.Infrastructure.Common.ProcessHelper
{
    public static class ProcessHelper
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern System.IntPtr CreateToolhelp32Snapshot(uint dwFlags, uint th32ProcessID);

        [DllImport("kernel32.dll")]
        static extern bool Process32First(System.IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

        [DllImport("kernel32.dll")]
        static extern bool Process32Next(System.IntPtr hSnapshot, ref PROCESSENTRY32 lppe);
        
        /// <summary>
        /// Finds the parent by walking a Toolhelp process snapshot for this process's ID. Returns
        /// null when the snapshot or first entry fails, or when the parent has already exited.
        /// </summary>
        public static Process ParentProcess(this Process process)
        {
            var parentPid = 0;
            var currentPid = process.Id;
            // Take a snapshot of all processes in the system.

            var hSnapshot = CreateToolhelp32Snapshot(2u, 0);
                if (hSnapshot == System.IntPtr.Zero) return null;

                PROCESSENTRY32 pe32;
                // dwSize must be set before Process32First or the call fails.
                pe32 = new PROCESSENTRY32
                    {dwSize = (uint) Marshal.SizeOf(typeof(PROCESSENTRY32))};

                // Skip if we can't get the first process.
                if (!Process32First(hSnapshot, ref pe32)) return null;

                // Walk through each process. When we find a match on our process ID, then
                // save the parent process ID. Stop when we don't find any more processes.
                do
                {
                    // A parent ID of 0 keeps the loop going, so the walk stops at the first match.
                    if (currentPid == pe32.th32ProcessID)
                        parentPid = (int) pe32.th32ParentProcessID;
                } while (parentPid == 0 && Process32Next(hSnapshot, ref pe32));

            // If no parent was found, parentPid stays 0 and the lookup matches the System Idle
            // process or nothing.
            return Process.GetProcesses().FirstOrDefault(pr => pr.Id == parentPid);
        }

        /// <summary>
        /// Returns the parent's name, or null when the parent can't be found.
        /// </summary>
        public static string GetCurrentProcessParent()
        {
            return Process.GetCurrentProcess().ParentProcess()?.ProcessName;
        }
        
    }
}
