using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Managers
{
    /// <summary>
    /// Copies of the files that edits use (textures, LUTs, layer images), kept in the program's
    /// cache folder under a key, the copy's file name, so that a saved edit still finds its files.
    /// Each key remembers the file that it is a copy of.
    /// </summary>
    public class CacheManager : ICacheManager
    {
        private readonly IPathsProvider _pathsProvider;
        private readonly Dictionary<string, (string Path, string OriginalPath)> _files = new(StringComparer.OrdinalIgnoreCase);

        public CacheManager(IPathsProvider pathsProvider)
        {
            _pathsProvider = pathsProvider;
        }

        /// <summary>
        /// In the cache folder of the catalog that is open.
        /// </summary>
        private string Folder => Path.Combine(_pathsProvider.GetCacheFolderPath(), "Resources");

        public string GetPathFileByKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }

            return _files.TryGetValue(key, out var file) ? file.Path : Path.Combine(Folder, key);
        }

        public string GetOrAddFileToCache(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return filePath;
            }

            var fullPath = Path.GetFullPath(filePath);
            if (string.Equals(Path.GetDirectoryName(fullPath), Folder, StringComparison.OrdinalIgnoreCase)
                || _files.Values.Any(x => string.Equals(x.Path, fullPath, StringComparison.OrdinalIgnoreCase)))
            {
                return fullPath;
            }

            var cached = _files.Values.FirstOrDefault(x => string.Equals(x.OriginalPath, fullPath, StringComparison.OrdinalIgnoreCase));
            if (cached.Path != null)
            {
                return cached.Path;
            }

            Directory.CreateDirectory(Folder);
            var key = Guid.NewGuid() + Path.GetExtension(fullPath);
            var cachePath = Path.Combine(Folder, key);
            File.Copy(fullPath, cachePath);
            _files[key] = (cachePath, fullPath);
            return cachePath;
        }

        public string AddImageFileToCache(string filePath) => GetOrAddFileToCache(filePath);

        public void AddPreloadedResourcesToCache(IReadOnlyDictionary<string, string> resources)
        {
            foreach (var (resourcePath, cachePath) in resources)
            {
                _files[Path.GetFileName(cachePath)] = (cachePath, resourcePath);
            }
        }

        public string GetOriginalNameToResourceByCacheName(string cacheName) =>
            !string.IsNullOrEmpty(cacheName) && _files.TryGetValue(cacheName, out var file) ? Path.GetFileName(file.OriginalPath) : null;

        public string GetNameByKey(string key) => GetOriginalNameToResourceByCacheName(key);

        public string GetSkyTextureNameByKey(string key) => Path.GetFileNameWithoutExtension(GetNameByKey(key));

        /// <summary>
        /// The path of the file that a copy stands for, as the lists of resources hold it, from the
        /// name of the copy (what an edit holds) or of that file (what a step of the history
        /// hands back); null for a name of no copy.
        /// </summary>
        public string GetKeyByResourceName(string resourceName) =>
            string.IsNullOrEmpty(resourceName) ? null
            : _files.TryGetValue(resourceName, out var file) ? file.OriginalPath
            : _files.Values.FirstOrDefault(x => string.Equals(Path.GetFileName(x.OriginalPath), resourceName, StringComparison.OrdinalIgnoreCase)).OriginalPath;

        /// <summary>
        /// Forgets which files the copies stand for; the copies stay for the edits that name them.
        /// </summary>
        public void Reset() => _files.Clear();

        public void DeleteCacheFolder()
        {
            Reset();
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }

        public void Dispose() => Reset();
    }
}
