/*
 * Reports the name and version of the process's entry assembly; both return null when
 * GetEntryAssembly returns null.
 */
using System;
using System.Reflection;
using Common.Infrastructure.Interfaces;

namespace FenteNo.Core.Providers
{
    public class RuntimeInfoProvider : IRuntimeInfoProvider
    {
        public Version GetCurrentVersion()
        {
            return Assembly.GetEntryAssembly()?.GetName().Version;
        }

        public string GetAssemblyName()
        {
            return Assembly.GetEntryAssembly()?.GetName().Name;
        }
    }
}
