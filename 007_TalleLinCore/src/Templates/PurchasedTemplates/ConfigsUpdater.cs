/*
 * Reads and rewrites the shared categories JSON file and copies config material out of unpacked
 * purchased-template folders. AddOrUpdateCategoryAsync merges one category into the categories
 * file, whose path is resolved once when the object is built. AddNewImageResources moves a
 * category's `<guid>.jpg` from a source folder's `config/Resources` into the same relative folder
 * under the purchased-templates directory. The two Get*Config methods read the same
 * `config/config.json` location and parse it into the purchased or the external config model.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using Common.Files.FileSystem;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Newtonsoft.Json;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;

namespace TalleLin.Core.Templates.PurchasedTemplates
{
    public class ConfigsUpdater
    {
        private const string ConfigDirName = "config";
        private const string ResourcesDirName = "Resources";
        private const string ConfigFileName = "config.json";

        private readonly IFileSystem _fileSystem;
        private readonly IDirectoryInfo _purchasedTemplatesDir;
        private readonly string _categoriesConfigFilePath;

        public ConfigsUpdater(IFileSystem fileSystem,
                              IPathsProvider pathsProvider,
                              IDirectoryInfo purchasedTemplatesDir)
        {
            _fileSystem = fileSystem;
            _purchasedTemplatesDir = purchasedTemplatesDir;
            _categoriesConfigFilePath = pathsProvider.GetCategoriesConfigFilePath();
        }

        /// <summary>
        /// Returns true only after the file has been rewritten. A missing file, or any exception
        /// while reading, parsing or writing, logs a warning and returns false. Exceptions are also
        /// logged as errors first.
        /// </summary>
        public async Task<bool> AddOrUpdateCategoryAsync(CategoryConfig categoryConfig)
        {
            try
            {
                if (_fileSystem.File.Exists(_categoriesConfigFilePath))
                {
                    // If the file deserializes to null, the Categories access below throws and is
                    // caught, so the method returns false.
                    string text = await _fileSystem.File.ReadAllTextAsync(_categoriesConfigFilePath).FreeContext();
                    var categoriesRootConfig = JsonConvert.DeserializeObject<CategoriesRootConfig>(text);

                    // Categories are matched on Identifier ignoring case, so "ABC" and "abc" merge
                    // into the same entry.
                    var category = categoriesRootConfig.Categories
                                                       .FirstOrDefault(x => x.Identifier
                                                                            .Equals(categoryConfig.Identifier,
                                                                                    StringComparison.OrdinalIgnoreCase));


                    if (category != null)
                    {
                        // The incoming collections are appended to the existing entry's list as
                        // they are; entries already in that list are not compared or replaced.
                        category.Collections.AddRange(categoryConfig.Collections);
                    }
                    else
                    {
                        categoriesRootConfig.Categories.Add(categoryConfig);
                    }

                    // The whole root object is written back indented, replacing the file's
                    // previous contents.
                    string json = JsonConvert.SerializeObject(categoriesRootConfig, Formatting.Indented);
                    await _fileSystem.File.WriteAllTextAsync(_categoriesConfigFilePath, json).FreeContext();
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }

            Log.Warning("LoadPurchasedTemplates. Could not add new category to " + _categoriesConfigFilePath);
            return false;
        }

        /// <summary>
        /// Returns false when the source image is missing or cannot be moved. It returns true when
        /// the image was moved or a file of that name is already at the target; in that case the
        /// source is left where it is.
        /// </summary>
        public bool AddNewImageResources(IDirectoryInfo directoryInfo, string guid)
        {
            var configDir = directoryInfo.GetChildDir(ConfigDirName)
                                         .GetChildDir(ResourcesDirName);
            string resourceImageName = guid + ".jpg";
            var resourceImage = configDir.GetFile(resourceImageName);

            if (resourceImage?.Exists != true)
            {
                Log.Warning("LoadPurchasedTemplates. Could not find resource image " + resourceImage?.FullName + " for category " + guid);
                return false;
            }

            // CreateSubdirectory on an existing folder returns that folder, so repeated calls
            // reuse `config/Resources` rather than failing.
            var resourcesDir = _purchasedTemplatesDir.CreateSubdirectory(ConfigDirName).CreateSubdirectory(ResourcesDirName);
            // Any non-null result counts as already present, so the existing target file is kept
            // and no move is attempted.
            if (resourcesDir.GetFile(resourceImageName) != null)
            {
                Log.Info($"LoadPurchasedTemplates. Image {resourceImageName} already exist in {resourcesDir.FullName}");
                return true;
            }

            if (!resourceImage.TryMoveTo(resourcesDir))
            {
                Log.Warning($"LoadPurchasedTemplates. Could not add category {guid} image");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null when the config file is absent or HasText rejects its text. Malformed JSON
        /// is not caught here, so the deserializer's exception reaches the caller.
        /// </summary>
        public async Task<ConfigDeserializing.PurchasedConfig> GetPurchasedConfig(IDirectoryInfo directory)
        {
            ConfigDeserializing.PurchasedConfig purchasedConfig = null;

            var configFile = directory.GetChildDir(ConfigDirName)
                                      .GetFile(ConfigFileName);

            if (configFile?.Exists == true)
            {
                string configText = await configFile.ReadAllTextAsync().FreeContext();
                if (configText.HasText())
                {
                    purchasedConfig = JsonConvert.DeserializeObject<ConfigDeserializing.PurchasedConfig>(configText);
                }
            }

            return purchasedConfig;
        }

        /// <summary>
        /// Reads the same `config/config.json` as GetPurchasedConfig, with the same null and error
        /// behaviour, but parses it into the external config model.
        /// </summary>
        public async Task<ConfigDeserializing.ExternalConfig> GetExternalConfig(IDirectoryInfo directory)
        {
            ConfigDeserializing.ExternalConfig externalConfig = null;

            var configFile = directory.GetChildDir(ConfigDirName)
                                      .GetFile(ConfigFileName);

            if (configFile?.Exists == true)
            {
                string configText = await configFile.ReadAllTextAsync().FreeContext();
                if (configText.HasText())
                {
                    externalConfig = JsonConvert.DeserializeObject<ConfigDeserializing.ExternalConfig>(configText);
                }
            }

            return externalConfig;
        }
    }
}
