using System;
using System.Reflection;
using Common.Infrastructure.Interfaces;

namespace Common.Core.Services
{
    /// <summary>
    /// Version and name of the running program, read from its entry assembly.
    /// </summary>
    public class RuntimeInfoProvider : IRuntimeInfoProvider
    {
        public Version GetCurrentVersion()
        {
            return GetAssembly().GetName().Version;
        }

        public string GetAssemblyName()
        {
            return GetAssembly().GetName().Name;
        }

        private static Assembly GetAssembly()
        {
            return Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
        }
    }
}
