/*
 * Subclasses supply the folder paths and the accepted extensions, and the public listing methods
 * turn those folders into ResourceInfo entries. Single-folder listings go through ListFiles, which
 * takes each file's category from its subfolder. Bought and membership listings treat each folder
 * as a pack through ListPackFiles. Both paths rely on GetSupportedFiles to filter by extension and
 * sort. A null or missing folder yields an empty list, which is why the optional path getters
 * default to null; the listers then flag entries as promo, purchased or membership.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using Common.Core.DataModels;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Storages.Files
{
    /// <summary>
    /// Lists resource files of one kind from the program's folder, the user's folder and the
    /// folders of bought and membership packs. Files with an unsupported extension are skipped;
    /// a missing folder gives no files. Each file's category is the name of the first folder
    /// below the listed one that holds it, or the listed folder's own name for files at its top.
    /// </summary>
    public abstract class BaseResourcesProvider : IResourcesProvider
    {
        /// <summary>
        /// Used for the installed, promo and pack listings, so files in nested folders are
        /// included; inaccessible entries are skipped instead of throwing.
        /// </summary>
        private static readonly EnumerationOptions AllLevels = new EnumerationOptions
        {
            RecurseSubdirectories = true,
            IgnoreInaccessible = true
        };

        /// <summary>
        /// Used for custom files and for finding pack folders: only direct children are seen, so a
        /// custom file's category is always the custom folder's own name.
        /// </summary>
        private static readonly EnumerationOptions TopLevel = new EnumerationOptions
        {
            RecurseSubdirectories = false,
            IgnoreInaccessible = true
        };

        protected BaseResourcesProvider(IPathsProvider pathsProvider, IFileSystem fileSystem)
        {
            PathsProvider = pathsProvider ?? throw new ArgumentNullException(nameof(pathsProvider));
            FileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        protected IPathsProvider PathsProvider { get; }

        protected IFileSystem FileSystem { get; }

        public abstract string GetPreinstallResourcesDirectoryPath();

        public abstract string GetCustomResourcesDirectoryPath();

        public abstract IEnumerable<string> GetSupportedTextureExtensions();

        public virtual string GetPurchasedResourcesDirectoryPath()
        {
            return null;
        }

        public virtual string GetXMembershipResourcesDirectoryPath()
        {
            return null;
        }

        protected virtual string GetPromoResourcesDirectoryPath()
        {
            return null;
        }

        public List<ResourceInfo> GetResources(string category = null)
        {
            // A null category keeps every file; otherwise matching ignores case, so "film" selects
            // the files under a Film subfolder.
            return FilterByCategory(ListFiles(GetPreinstallResourcesDirectoryPath(), AllLevels), category);
        }

        public List<ResourceInfo> GetPromoResources()
        {
            // With the default null promo path this returns an empty list; only subclasses that
            // override the path get entries.
            List<ResourceInfo> resources = ListFiles(GetPromoResourcesDirectoryPath(), AllLevels);
            foreach (ResourceInfo resource in resources)
            {
                resource.IsPromo = true;
            }

            return resources;
        }

        public List<ResourceInfo> GetCustomResources(string category = null)
        {
            return FilterByCategory(ListFiles(GetCustomResourcesDirectoryPath(), TopLevel), category);
        }

        public List<ResourceInfo> GetPurchasedResources(string directoryPath)
        {
            var resources = new List<ResourceInfo>();
            if (string.IsNullOrEmpty(directoryPath) || !FileSystem.Directory.Exists(directoryPath))
            {
                return resources;
            }

            // Only subfolders count as packs, so files lying directly in directoryPath are not
            // listed; packs are taken in name order ignoring case, and each pack's files stay
            // together.
            IEnumerable<IDirectoryInfo> packs = FileSystem.DirectoryInfo.New(directoryPath)
                .EnumerateDirectories("*", TopLevel)
                .OrderBy(x => x.Name, StringComparer.OrdinalIgnoreCase);
            foreach (IDirectoryInfo pack in packs)
            {
                foreach (ResourceInfo resource in ListPackFiles(pack))
                {
                    resource.IsPurchased = true;
                    resources.Add(resource);
                }
            }

            return resources;
        }

        public List<ResourceInfo> GetXMembershipResources(string directoryPath, IEnumerable<string> resourcesPaths)
        {
            var resources = new List<ResourceInfo>();
            if (resourcesPaths == null)
            {
                return resources;
            }

            // Entries keep the order of resourcesPaths, and a path given twice lists its pack
            // twice. Path.Combine resolves a relative path under directoryPath and uses an
            // absolute one as it is.
            foreach (string resourcesPath in resourcesPaths.Where(x => !string.IsNullOrEmpty(x)))
            {
                string packPath = string.IsNullOrEmpty(directoryPath) ? resourcesPath : Path.Combine(directoryPath, resourcesPath);
                // A missing pack folder is passed over, not reported.
                if (!FileSystem.Directory.Exists(packPath))
                {
                    continue;
                }

                foreach (ResourceInfo resource in ListPackFiles(FileSystem.DirectoryInfo.New(packPath)))
                {
                    resource.IsXMembership = true;
                    resources.Add(resource);
                }
            }

            return resources;
        }

        private IEnumerable<ResourceInfo> ListPackFiles(IDirectoryInfo pack)
        {
            // Every file of a pack gets the pack folder's name as both its category and its
            // Identifier, however deep it lies.
            return GetSupportedFiles(pack, AllLevels)
                .Select(file => new ResourceInfo(file.FullName, pack.Name) { Identifier = pack.Name });
        }

        private List<ResourceInfo> ListFiles(string directoryPath, EnumerationOptions options)
        {
            if (string.IsNullOrEmpty(directoryPath) || !FileSystem.Directory.Exists(directoryPath))
            {
                return new List<ResourceInfo>();
            }

            IDirectoryInfo root = FileSystem.DirectoryInfo.New(directoryPath);
            return GetSupportedFiles(root, options)
                .Select(file => new ResourceInfo(file.FullName, GetCategory(root, file)))
                .ToList();
        }

        private IEnumerable<IFileInfo> GetSupportedFiles(IDirectoryInfo directory, EnumerationOptions options)
        {
            // Extensions carry their leading dot, so ".PNG" matches ".png"; a file without an
            // extension has an empty Extension and is dropped. The set is rebuilt from the
            // subclass on each call.
            var extensions = new HashSet<string>(GetSupportedTextureExtensions(), StringComparer.OrdinalIgnoreCase);
            // Sorting by the path relative to the listed folder gives a stable order, since file
            // system enumeration order is not guaranteed.
            return directory.EnumerateFiles("*", options)
                .Where(file => extensions.Contains(file.Extension))
                .OrderBy(file => FileSystem.Path.GetRelativePath(directory.FullName, file.FullName), StringComparer.OrdinalIgnoreCase);
        }

        private string GetCategory(IDirectoryInfo root, IFileInfo file)
        {
            string relativePath = FileSystem.Path.GetRelativePath(root.FullName, file.FullName);
            string relativeFolder = FileSystem.Path.GetDirectoryName(relativePath);
            if (string.IsNullOrEmpty(relativeFolder))
            {
                return root.Name;
            }

            // Example: for root LUTs and file LUTs/Film/Warm/x.cube, the relative folder is
            // Film/Warm, split on either separator, so the category is Film.
            return relativeFolder.Split(FileSystem.Path.DirectorySeparatorChar, FileSystem.Path.AltDirectorySeparatorChar)[0];
        }

        private static List<ResourceInfo> FilterByCategory(List<ResourceInfo> resources, string category)
        {
            if (category == null)
            {
                return resources;
            }

            // An empty category string matches only entries whose category is empty, not all of
            // them.
            return resources.Where(x => string.Equals(x.Category, category, StringComparison.OrdinalIgnoreCase)).ToList();
        }
    }
}
