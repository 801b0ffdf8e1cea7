using System;

namespace Common.Core.Interfaces
{
    public interface ICacheManager : IDisposable
    {
        string GetPathFileByKey(string key);

        string GetOriginalNameToResourceByCacheName(string cacheName);
    }
}
