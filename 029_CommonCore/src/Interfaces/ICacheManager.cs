using System;

namespace Common.Core.Interfaces
{
    public interface ICacheManager : IDisposable
    {
        string GetPathFileByKey(string key);

        string GetOriginalNameToResourceByCacheName(string cacheName);
        string GetKeyByResourceName(string resourceName);

        /// <summary>
        /// Forgets what it holds of the catalog that is being closed.
        /// </summary>
        void Reset();
    }
}
