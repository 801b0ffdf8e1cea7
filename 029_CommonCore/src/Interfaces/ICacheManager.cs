using System;
using System.Collections.Generic;

namespace Common.Core.Interfaces
{
    public interface ICacheManager : IDisposable
    {
        string GetPathFileByKey(string key);

        string GetOriginalNameToResourceByCacheName(string cacheName);
        string GetKeyByResourceName(string resourceName);

        /// <summary>
        /// The path of the file's copy in the cache, copying it there first.
        /// </summary>
        string GetOrAddFileToCache(string filePath);

        string AddImageFileToCache(string filePath);

        /// <summary>
        /// Takes files that already stand ready, by the resource path that each stands for.
        /// </summary>
        void AddPreloadedResourcesToCache(IReadOnlyDictionary<string, string> resources);

        string GetNameByKey(string key);

        string GetSkyTextureNameByKey(string key);

        /// <summary>
        /// Forgets what it holds of the catalog that is being closed.
        /// </summary>
        void Reset();

        /// <summary>
        /// Deletes the copies of the open catalog's files, as a plugin session leaves none.
        /// </summary>
        void DeleteCacheFolder();
    }
}
