/*
 * Reports the current version and an assembly name at run time.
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
