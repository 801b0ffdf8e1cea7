/*
 * Installs a packed preset collection into a presets directory and registers its collections with
 * a category. LoadPresetsAsync extracts the archive to a temporary directory and reads its config
 * through the derived class. It validates the config identifier as a folder name and creates that
 * folder, failing if it already exists. It then moves the extracted top-level folders into it and
 * deserializes each qualifying collection folder in turn. Derived classes supply the target
 * category, the loaded notification and config reading, and must assign _presetsDir before any
 * load because this class never sets it. Filtering also consults the preset storage and can remove
 * promo collections from the marketplace category as a side effect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using Common.Files.FileSystem;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics.Loggers;
using TalleLin.Core.Templates.Deserializing;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.Storages;
using Log = Common.Infrastructure.Logics.Loggers.Log;

namespace TalleLin.Core.Templates.PurchasedTemplates
{
    public abstract class PresetsLoaderBase : ITemplatesLoader
    {
        private readonly ITemplatesDeserializer _presetsDeserializer;
        private readonly INewTemplateStorage _presetStorage;

        /// <summary>
        /// Root under which every loaded collection gets its own folder named after the config
        /// identifier.
        /// </summary>
        protected IDirectoryInfo _presetsDir;

        private readonly string _presetSearchPattern;


        private readonly IArchiver _archiver;

        protected abstract INewTemplateCategoryModel GetCategory();

        protected abstract void RaiseCategoryLoaded(INewTemplateCollectionModel[] collections);

        protected abstract Task<ConfigDeserializing.ExternalConfig> GetConfigAsync(IDirectoryInfo directory);

        protected PresetsLoaderBase(
            ITemplatesDeserializer presetsDeserializer,
            INewTemplateStorage presetStorage,
            IArchiver archiver,
            IAppSettings appSettings)
        {
            _presetsDeserializer = presetsDeserializer;
            _presetStorage = presetStorage;
            // For a TemplateExtension of ".ext" this becomes "*.ext", used to find preset folders
            // inside each collection folder.
            _presetSearchPattern = "*" + appSettings.TemplateExtension;
            _archiver = archiver;
        }

        public async Task<string> LoadTemplateCollectionAsync(string templateCollectionPath)
        {
            // Empty leftover folders are cleared first, so an empty folder from an earlier failed
            // load does not make TryCreateSubdirectory treat the identifier as already taken.
            _presetsDir.SafeDeleteEmptySubDirectories();
            return await LoadPresetsAsync(templateCollectionPath).FreeContext();
        }

        /// <summary>
        /// Returns the Guid.Empty string if extraction fails or no config is read. After that it
        /// returns the config identifier, even when a later step stops the load. Callers cannot
        /// tell success from failure by the return value alone.
        /// </summary>
        public async Task<string> LoadPresetsAsync(string presetCollectionPath)
        {
            // The extracted temporary directory lives only until this method returns, so
            // everything needed from it is moved out before then.
            using var disposableDirectory = _archiver.ExtractToTempDirectory(presetCollectionPath);
            var rootDir = disposableDirectory.DirectoryInfo;
            string uid = Guid.Empty.ToString();

            if (rootDir?.Exists != true)
            {
                Log.Warning("LoadPreset. Could not extract " + presetCollectionPath + " to temp folder");
                return uid;
            }

            var config = await GetConfigAsync(rootDir);

            if (config == null)
            {
                Log.Warning("LoadPreset. Collection config not valid or not exist in " + rootDir.FullName);
                return uid;
            }


            uid = config.Identifier;

            // Rejects identifiers that would place the folder anywhere other than directly under
            // _presetsDir.
            if (!IsDirectChildName(_presetsDir, uid))
            {
                Log.Warning("LoadPreset. Collection identifier " + uid + " is not a valid folder name");
                return uid;
            }

            // A null result means a folder with this identifier already exists, so the collection
            // is treated as installed.
            var categoryDir = TryCreateSubdirectory(_presetsDir, uid);

            if (categoryDir == null)
            {
                Log.Warning("Category " + uid + " GUID exists");
                return uid;
            }

            // Every top-level folder from the archive is moved, not just GUID-named ones.
            // GetCollectionDirectories filters them afterwards, so rejected folders stay under the
            // category folder.
            rootDir.EnumerateDirectories().ForEachNullSafe(x => x.MoveTo(categoryDir));

            var collectionDirs = GetCollectionDirectories(categoryDir);

            if (!collectionDirs.HasItems())
            {
                Log.Warning("LoadPreset. Preset collection does not exist in " + rootDir.FullName + " or exist in Aperty");
                return uid;
            }


            // Collections are deserialized one after another and gathered into one array. The same
            // array is added to the category and passed to RaiseCategoryLoaded.
            var collections = await GetCollectionsAsync(collectionDirs).ToArrayAsync().FreeContext();

            GetCategory().AddChildren(collections);

            RaiseCategoryLoaded(collections);

            return uid;
        }

        /// <summary>
        /// Example with a parent of C:\P: "abc" resolves to C:\P\abc, whose parent is C:\P, so it
        /// is accepted. "..\x" resolves to C:\x, and "a\b" to a folder whose parent is C:\P\a, so
        /// both are rejected. "." resolves to C:\P itself, whose parent is C:\, so it is rejected
        /// too.
        /// </summary>
        private static bool IsDirectChildName(IDirectoryInfo parentDir, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            // The trailing separator is trimmed so that "C:\P\" and "C:\P" compare equal with what
            // GetDirectoryName returns.
            string parentPath = Path.TrimEndingDirectorySeparator(Path.GetFullPath(parentDir.FullName));
            string childPath = Path.GetFullPath(Path.Combine(parentPath, name));
            return string.Equals(Path.GetDirectoryName(childPath), parentPath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns null, creating nothing, when GetChildDir finds an existing child of that name.
        /// </summary>
        private static IDirectoryInfo TryCreateSubdirectory(IDirectoryInfo parentDir, string subDirName)
        {
            IDirectoryInfo categoryDir = null;
            if (parentDir.GetChildDir(subDirName) == null)
            {
                categoryDir = parentDir.CreateSubdirectory(subDirName);
            }

            return categoryDir;
        }

        private async IAsyncEnumerable<INewTemplateCollectionModel> GetCollectionsAsync(IEnumerable<IDirectoryInfo> directories)
        {
            foreach (var directory in directories.OrEmptyIfNull())
            {
                var collection = await _presetsDeserializer.GetTemplateCollectionAsync(directory, 0).FreeContext();
                yield return collection;
            }
        }

        /// <summary>
        /// Keeps folders whose name is a GUID and that pass CanAddCollection. CanAddCollection runs
        /// inside this query, so its storage side effects happen while ToArray enumerates.
        /// </summary>
        private IReadOnlyCollection<IDirectoryInfo> GetCollectionDirectories(IDirectoryInfo directory)
        {
            if (directory == null)
            {
                return null;
            }

            var directories = directory.EnumerateDirectories()
                                       .Where(x => x.Name.IsGuid())
                                       .Where(CanAddCollection)
                                       .WhereNotNull()
                                       .Where(x => x.Exists)
                                       .ToArray();

            return directories;
        }

        /// <summary>
        /// A collection already in storage is rejected unless it is a promo version. A promo
        /// version is removed from the marketplace category before the preset check, so it is
        /// removed even if this folder is then rejected. The folder qualifies only if at least one
        /// preset folder has a GUID name and is not yet in storage.
        /// </summary>
        private bool CanAddCollection(IDirectoryInfo directoryInfo)
        {
            string uid = directoryInfo.Name;

            if (_presetStorage.TryGetCollection(uid, out var collection))
            {
                if (collection.IsPromoVersion)
                {
                    _presetStorage.GetMarketplaceCategory().RemoveChild(collection);
                }
                else
                {
                    Log.Info($"LoadExternalPresets. Collection {directoryInfo.Name} already exist in Aperty storage");
                    return false;
                }
            }

            // Preset folders are named "<guid><extension>". The extension is stripped before the
            // GUID test, so "abc.ext" is tested as "abc".
            var presetsFullNames = directoryInfo.EnumerateDirectories(_presetSearchPattern, SearchOption.TopDirectoryOnly)
                                                .Select(x => Path.GetFileNameWithoutExtension(x.Name))
                                                .Where(x => x.IsGuid())
                                                .Where(x => !IsPresetExistInStorage(x))
                                                .ToArray();

            return presetsFullNames.HasItems();
        }

        /// <summary>
        /// Used as a filter: a preset already in storage does not count towards making its
        /// collection folder loadable.
        /// </summary>
        private bool IsPresetExistInStorage(string guid)
        {
            if (_presetStorage.GetTemplateByGuid(guid) != null)
            {
                Log.Info($"LoadExternalPresets. Preset {guid} already exist in Aperty storage");
                return true;
            }

            return false;
        }
    }
}
