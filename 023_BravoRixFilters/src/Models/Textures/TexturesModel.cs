/*
 * Base class for texture-choosing models; it wraps a texture data model, a resources provider and
 * the extensions manager. The data model's ValueChanged refreshes CurrentTexture and re-raises it
 * as ValueChanged with the new ResourceInfo, and the extensions manager's lock updates are
 * forwarded as UpdateTexturesLocks. Resource lists come from the provider, and the purchased and
 * membership lists are guarded by directory checks. Loading a custom texture copies the file
 * through TexturesSaver, applies it and stores it through the subclass's settings override;
 * subclasses also supply the folder paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Storages.Files;
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.ProcessHelper;
using Common.Infrastructure.Logics.Loggers;
using Common.Settings;
using Common.Web.Interfaces;
using FenteNo.Filters.Helpers;
using FenteNo.Filters.Models.Effects;
using System.IO.Abstractions;

namespace BravoRix.Filters.Models.Textures
{
    public abstract class TexturesModel : ITexturesModel
    {
        private readonly ITextureDataModel _datamodel;
        private readonly IExtensionsManager _extensionsManager;
        private readonly TexturesSaver _texturesSaver;
        private readonly IFileSystem _fileSystem;

        /// <summary>
        /// Hash of the custom resources directory from the last detected change; null until
        /// CheckIsCustomItemsChangedAsync first sees a non-null hash.
        /// </summary>
        private string _folderHash;

        public event Action UpdateTexturesLocks;

        protected TexturesModel(
            ITextureDataModel datamodel,
            ICommonSettings settings,
            IResourcesProvider resourcesProvider,
            IExtensionsManager extensionsManager,
            IFileSystem fileSystem)
        {
            ResourcesProvider = resourcesProvider;
            _datamodel = datamodel;
            _fileSystem = fileSystem;
            _extensionsManager = extensionsManager;
            Settings = settings;
            _datamodel.ValueChanged += OnValueChanged;
            // Seeded from the data model at construction because OnValueChanged only updates it on
            // later changes.
            CurrentTexture = TexturesOptionalDataHelper.GetResourceInfo(_datamodel);

            _texturesSaver = new TexturesSaver(resourcesProvider);

            extensionsManager.UpdateAssetsLocks += OnUpdateAssetsLocks;
        }

        private void OnUpdateAssetsLocks()
        {
            UpdateTexturesLocks?.Invoke();
        }

        public event Action<ResourceInfo> ValueChanged;

        public ResourceInfo CurrentTexture { get; private set; }

        public string Name
        {
            get
            {
                return _datamodel.Name;
            }
        }

        public string ParamName
        {
            get
            {
                return _datamodel.ParamName;
            }
        }

        public string EffectName
        {
            get
            {
                return _datamodel.EffectName;
            }
        }

        public string TextureName
        {
            get
            {
                return _datamodel.OptionalDataInfo;
            }
        }

        public virtual void SetTexture(ResourceInfo resourceInfo)
        {
            // CurrentTexture is not set here; it follows the data model only through
            // OnValueChanged.
            _datamodel.UpdateTexture(resourceInfo);
        }

        public string GetParentFilterName()
        {
            return _datamodel.GetParentFilterName();
        }

        private void OnValueChanged()
        {
            // Refreshed before the event is raised, so handlers that read CurrentTexture see the
            // same value they receive.
            CurrentTexture = TexturesOptionalDataHelper.GetResourceInfo(_datamodel);
            ValueChanged?.Invoke(CurrentTexture);
        }

        public virtual ResourceInfo CreateCustomResourceInfo(string pathToFile)
        {
            // The default has no category; the overlay and sky subclasses override it to add their
            // custom folder name.
            return new ResourceInfo(pathToFile);
        }

        public Task<bool> CheckIsCustomItemsChangedAsync()
        {
            // Hashing runs inside Task.Run, off the caller's thread.
            return Task.Run(() =>
            {
                var path = ResourcesProvider.GetCustomResourcesDirectoryPath();
                string hash = DirectoryOperationsHelper.GetDirectoryHash(path);

                // A null hash never counts as a change. Since _folderHash starts null, the first
                // non-null hash returns true: hashes A then A give true then false, and a later B
                // gives true.
                if (hash != null && hash != _folderHash)
                {
                    _folderHash = hash;
                    Log.Info($"Folder ({path}) hash changed to {_folderHash}");
                    return true;
                }

                return false;
            });
        }

        public void ShowCustomItems()
        {
            var path = ResourcesProvider.GetCustomResourcesDirectoryPath();
            // The folder is opened only when DirectoryOperationsHelper.CreateDirectory returns
            // true; otherwise nothing happens.
            if (DirectoryOperationsHelper.CreateDirectory(path))
            {
                ProcessHelper.Start(path, true);
            }
        }

        public IEnumerable<ResourceInfo> GetResources()
        {
            return ResourcesProvider.GetResources();
        }

        public IEnumerable<ResourceInfo> GetPromoResources()
        {
            return ResourcesProvider.GetPromoResources();
        }

        public IEnumerable<ResourceInfo> GetCustomResources()
        {
            return ResourcesProvider.GetCustomResources();
        }

        public IEnumerable<ResourceInfo> GetPurchasedResources()
        {
            var purchasedResourcesDirectoryPath = ResourcesProvider.GetPurchasedResourcesDirectoryPath();
            var testResources = new List<ResourceInfo>();

            // A null, empty or missing purchased directory gives an empty list without asking the
            // provider.
            if (!string.IsNullOrEmpty(purchasedResourcesDirectoryPath) && Directory.Exists(purchasedResourcesDirectoryPath))
            {
                testResources = ResourcesProvider.GetPurchasedResources(purchasedResourcesDirectoryPath).ToList();
            }

            return testResources;
        }

        public IEnumerable<ResourceInfo> GetXMembershipResources()
        {
            var resources = new List<ResourceInfo>();

            // Null when the manager has no installed list, which makes the method return an empty
            // list.
            var assetsInstalled = _extensionsManager.AssetsInstalledList?.Select(x => x.Value).ToList();
            var xMembershipResourcesDirectoryPath = ResourcesProvider.GetXMembershipResourcesDirectoryPath();

            if (assetsInstalled != null && !string.IsNullOrEmpty(xMembershipResourcesDirectoryPath) && Directory.Exists(xMembershipResourcesDirectoryPath))
            {
                // Keeps only subfolders whose name is not among the installed values: with folders
                // A and B and A installed, only B's full path goes to the provider.
                var resourcesPath = _fileSystem.DirectoryInfo
                    .New(xMembershipResourcesDirectoryPath)
                    .EnumerateDirectories()
                    .Where(x => !assetsInstalled.Contains(x.Name))
                    .Select(x => x.FullName)
                    .ToList();

                resources = ResourcesProvider.GetXMembershipResources(xMembershipResourcesDirectoryPath, resourcesPath).ToList();
            }

            return resources;
        }

        /// <summary>
        /// The texture is applied and remembered using pathToOutputFile once the copy succeeded;
        /// a failed copy gives null and changes nothing. SetTexture runs before SaveToSettings, so
        /// listeners see the new texture first.
        /// </summary>
        public ResourceInfo LoadCustomTexture(string pathToSourceFile, string pathToOutputFile)
        {
            // resultFile is not used; the ResourceInfo below is built from pathToOutputFile as
            // passed in.
            if (!_texturesSaver.TrySaveToCustomResources(pathToSourceFile, pathToOutputFile, out string resultFile))
            {
                return null;
            }

            var resourceInfo = CreateCustomResourceInfo(pathToOutputFile);
            SetTexture(resourceInfo);
            SaveToSettings(resourceInfo.FilePath);

            return resourceInfo;
        }

        public void GoToShop()
        {
            _extensionsManager.GoToShop();
        }

        /// <summary>
        /// Subclasses bind these to their own settings keys and folders.
        /// </summary>
        public abstract void SaveToSettings(string pathToFile);
        public abstract string GetCustomTextureFilePath();
        public abstract string GetCustomTextureFolderPath();
        public abstract string GetDefaultPreviewFolderPath();
        public abstract string GetDefaultSelectedPreviewFolderPath();

        protected ICommonSettings Settings { get; }
        protected IResourcesProvider ResourcesProvider { get; }
    }
}
