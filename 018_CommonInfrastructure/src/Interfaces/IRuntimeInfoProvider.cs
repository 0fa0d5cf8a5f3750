/*
 * Reports the running version and the assembly name.
 */
using System;

namespace Common.Infrastructure.Interfaces
{
	public interface IRuntimeInfoProvider
	{
		Version GetCurrentVersion();
        string GetAssemblyName();
	}
}
