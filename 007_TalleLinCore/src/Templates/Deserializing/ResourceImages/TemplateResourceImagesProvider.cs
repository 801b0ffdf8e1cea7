/*
 * Loads the preview images shown for template collections, templates and categories, and saves a
 * template's icon. Each lookup joins a folder with a fixed or guid-based file name and turns the
 * file's bytes into an image through the factory. A missing or access-denied file falls back to
 * one default image, loaded from an embedded resource when the object is built. Category images
 * come from a Resources folder under the default templates path, which is resolved on first use.
 */
using System.IO;
using System.IO.Abstractions;
using System.Reflection;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Images;
using Common.Infrastructure.Logics.Loggers;

namespace TalleLin.Core.Templates.Deserializing.ResourceImages
{
    internal class TemplateResourceImagesProvider : ITemplateResourceImagesProvider, ITemplateResourceImagesSaver
    {
        private const string BigImageName = "big.jpg";
        private const string SmallImageName = "small.jpg";
        private const string IconName = "icon.jpg";
        private const string ResourcesFolderName = "Resources";
        private const string ConfigFolderName = "Config";
        private const string DefaultTemplateIconName = "legacy_64.jpg";

        private readonly IFileSystem _fileSystemApi;
        private readonly IImageFactory _imageFactory;
        private readonly IPathsProvider _pathsProvider;
        
        /// <summary>
        /// Built once in the constructor and returned as the same instance for every fallback, so
        /// all callers share it.
        /// </summary>
        private readonly LazyImageControl _defaultImage;
        private IDirectoryInfo? _defaultImagesFolder;

        private IDirectoryInfo? DefaultImagesFolder
        {
            // The first read computes the folder and stores it, and later reads reuse it. Building
            // the folder object does not check that the folder exists.
            get => _defaultImagesFolder ?? (_defaultImagesFolder = GetDefaultImagesFolder());
        }

        

        public TemplateResourceImagesProvider(IFileSystem fileSystemApi, IImageFactory imageFactory, IPathsProvider pathsProvider)
        {
            _fileSystemApi = fileSystemApi;
            _imageFactory = imageFactory;
            _pathsProvider = pathsProvider;
            _defaultImage = LoadDefaultImage();
        }

        public Task<LazyImageControl> GetTemplateCollectionBigImageAsync(IDirectoryInfo directoryInfo)
        {
            return GetImageControlAsync(directoryInfo, BigImageName);
        }

        public Task<LazyImageControl> GetTemplateCollectionSmallImageAsync(IDirectoryInfo directoryInfo)
        {
            return GetImageControlAsync(directoryInfo, SmallImageName);
        }

        public Task<LazyImageControl> GetTemplateImageAsync(IDirectoryInfo directoryInfo)
        {
            return GetImageControlAsync(directoryInfo, IconName);
        }
        
        public async Task<LazyImageControl> GetCategoryImageAsync(string guid)
        {
            var imageName = $"{guid}.jpg";
            // For example, guid abc reads <default templates>\Resources\abc.jpg; if that file is
            // absent, the default image is returned.
            return await GetImageControlAsync(DefaultImagesFolder!, imageName).FreeContext();
        }

        public async Task<bool> SaveTemplateImageAsync(IImageControl image, IDirectoryInfo templateDir)
        {
            // A null image yields false without touching the disk. Otherwise the result of saving
            // to icon.jpg in the template folder is passed on.
            if (image == null)
                return false;
            
            var imagePath = Path.Combine(templateDir.FullName, IconName);
            return await image.SaveToJpgAsync(imagePath).FreeContext();
        }


        private LazyImageControl LoadDefaultImage()
        {
            var imageData = Assembly.GetExecutingAssembly().ReadFileBytesFromAssembly(DefaultTemplateIconName);
            return _imageFactory.CreateLazyImage(imageData);
        }

        private async Task<LazyImageControl> GetImageControlAsync(IDirectoryInfo directoryInfo, string imageName)
        {
            var path = Path.Combine(directoryInfo.FullName, imageName);
            
            if (_fileSystemApi.File.Exists(path))
            {
                // Only UnauthorizedAccessException is caught here; other read errors, such as an
                // IOException, reach the caller.
                byte[]? bytes = null;

                try
                {
                    bytes = await _fileSystemApi.File.ReadAllBytesAsync(path).FreeContext();
                }
                catch (UnauthorizedAccessException ex)
                {
                    Log.Warning($"Failed to access image file by path '{path}'", ex);
                }

                // Bytes stay null only when access was denied, and then the default image is used,
                // just as for a missing file.
                if (bytes != null)
                    return _imageFactory.CreateLazyImage(bytes);
            }

            return _defaultImage;
        }
        
        private IDirectoryInfo GetDefaultImagesFolder()
        {
            var path = Path.Combine(_pathsProvider.GetDefaultTemplatesFolderPath(), ResourcesFolderName);
            return _fileSystemApi.DirectoryInfo.New(path);
        }
    }
}
