/*
 * Migrates user data from the older product into this one. Plugin settings are handled by merging
 * stored favourite presets into the common settings. Resources are handled by copying preset files
 * and preset folders from the old product's external and user preset folders into the legacy
 * templates folder. Each copied preset is converted by the mipl migrator and checked for a GUID
 * uuid. It is then rewritten as an XML plist carrying this app's name, renamed to the default
 * preset file name and moved into a folder named after its uuid. Presets that fail these steps are
 * deleted. The catalog methods copy nothing and return fixed results.
 */
using Common.ImageProcessing.Base.Edits;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Logics.Loggers;
using Common.Settings;
using Common.Settings.Helpers;
using Common.Core;
using Common.Core.Extensions;
using Common.Core.PlistParser;
using Newtonsoft.Json;
using PListNet;
using PListNet.Nodes;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Infrastructure.Interfaces;
using BravoRix.Core.Presets;
using BravoRix.Core.Providers;
using Unity;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.IO.Abstractions;
using DictionaryNode = PListNet.Nodes.DictionaryNode;


namespace TalleLin.Core.Migration
{
    /// <summary>
    /// Class represent migration from L4
    /// </summary>
    public class L5Migrator: IMigrator
    {
        /// <summary>
        /// Product name passed to L4PathsProvider in the constructor to locate the old product's
        /// preset folders.
        /// </summary>
        private const string OldProductName = "SWPhotoEditor 4";

        /// <summary>
        /// Settings file that MigrateSettings reads from the app settings folder and deletes after
        /// its favourites are merged.
        /// </summary>
        private const string PluginSettingsFileName = "CommonSettingsPlugin.xml";

        private readonly IDAMSettings _settings;
        private readonly IDAMPathsProvider _pathsProvider;
        private readonly IDAMPathsProvider _oldPathsProvider;
        private readonly IFileSystem _fileSystem;
        private readonly IAppSettings _appSettings;
        private readonly ICommonSettings _commonSettings;
        private readonly IPlistInfoProvider _plistInfoProvider;
        private readonly IMiplCoreMigrator _miplCoreMigrator;
        private readonly string _contentsDirectoryName;
        private readonly string _appVersion;
        private readonly StringNode _defaultVersionStringNode;
        private readonly StringNode _appNameStringNode;
        private readonly MigratorHelper _migratorHelper;

        /// <inheritdoc/>
        public bool HasMigrationOccurred => false;

        /// <summary>
        /// Top-level keys removed from each migrated plist before the name and creation info are
        /// written back.
        /// </summary>
        private readonly string[] _keysToRemove = new[]
        {
            "group_identifier",
            "priority",
            "kMPPresetIdentifierKey",
            "Name"
        };

        /// <summary>
        /// Deleted from each updated preset folder; File.Delete does not throw when one of these
        /// files is absent.
        /// </summary>
        private readonly string[] _unnecessaryFileNames = new[]
        {
            "Info.plist",
            "pkgInfo"
        };

        /// <summary>
        /// Create new <see cref="L5Migrator"/> instance
        /// </summary>
        /// <param name="stateSettings"><see cref="IDAMSettings"/> application settings</param>
        /// <param name="pathsProvider"><see cref="IDAMPathsProvider"/> paths provider</param>
        /// <param name="fileSystemApi"><see cref="IFileSystem"/> file system API wrapper</param>
        /// <param name="appSettings"><see cref="IAppSettings"/> app settings</param>
        /// <param name="commonSettings"><see cref="ICommonSettings"/> global settings</param>
        /// <param name="applicationInfo"><see cref="IApplicationInfo"/> app info</param>
        /// <param name="plistInfoProvider"><see cref="IPlistInfoProvider"/> plist info</param>
        /// <param name="miplCoreMigrator"><see cref="IMiplCoreMigrator"/> mipl converter</param>
        [InjectionConstructor]
        public L5Migrator(
            IDAMSettings stateSettings,
            IDAMPathsProvider pathsProvider,
            IFileSystem fileSystemApi,
            IAppSettings appSettings,
            ICommonSettings commonSettings,
            IApplicationInfo applicationInfo,
            IPlistInfoProvider plistInfoProvider,
            IMiplCoreMigrator miplCoreMigrator)
        {
            _settings = stateSettings;
            _pathsProvider = pathsProvider;
            _oldPathsProvider = new L4PathsProvider(OldProductName);
            _fileSystem = fileSystemApi;
            _appSettings = appSettings;
            _commonSettings = commonSettings;
            _plistInfoProvider = plistInfoProvider;
            _miplCoreMigrator = miplCoreMigrator;
            // Backslashes are trimmed so the name can be compared with plain directory names in
            // LoadPresetFromFolder.
            _contentsDirectoryName = pathsProvider.GetContentFolderName().Trim('\\');
            _appVersion = applicationInfo.AppVersionShort;
            // Every migrated preset gets version 1.0.0 and this app's name in its creation info.
            // Both nodes are built once here and reused for every preset.
            _defaultVersionStringNode = new StringNode(new Version(1, 0, 0).ToString());
            _appNameStringNode = new StringNode(applicationInfo.AppName);
            _migratorHelper = new MigratorHelper(_fileSystem);
        }

        /// <inheritdoc/>
        public void MigrateSettings()
        {
            var settingsFileName = Path.Combine(_pathsProvider.GetAppSettingsFolder(), PluginSettingsFileName);
            // When deserializing fails, the method returns early and the file stays. After a
            // successful merge the file is deleted, so later runs find nothing to merge.
            if(DeserializeSettingsHelper.TryDeserializeLoaderSettings(settingsFileName, out var loaderSettings) == false)
            {
                return;
            }

            var favoritePresetsOld = loaderSettings.FavoritePresets;
            _commonSettings.TryAddFavoritePresets(favoritePresetsOld);

            _fileSystem.File.Delete(settingsFileName);
        }

        /// <inheritdoc/>
        public void MigrateResources()
        {
            // Presets are copied only on the first launch of the app.
            if (_settings.IsFirstLaunch == false) return;

            var destDirectory = _fileSystem.Directory.CreateDirectory(_pathsProvider.GetLegacyTemplatesFolderPath());
            var oldExtraPresetsPath = _oldPathsProvider.GetExternalPresetsPath();

            // Each source runs inside ExecuteSafe. An UnauthorizedAccessException or IOException
            // while copying external presets is logged and the user presets are still copied;
            // other exception types still propagate.
            ExecuteSafe(() => LoadPresetsFromFolder(oldExtraPresetsPath, destDirectory));

            var oldUserPresetsPath = _oldPathsProvider.GetUserPresetsPath();
            ExecuteSafe(() => LoadPresetsFromFolder(oldUserPresetsPath, destDirectory));
        }

        /// <inheritdoc/>
        public Task<MigrationResult> MigrateInitialCatalogAsync()
        {
            // Returns a Failed result at once, without reading any catalog.
            return Task.FromResult(new MigrationResult(MigrationStatus.Failed));
        }

        /// <inheritdoc/>
        public Task<MigrationResult> MigrateCatalogAsync(string newCatalogFilePath)
        {
            // Reports Success and passes the given path back unchanged; no catalog file is read or
            // written.
            return Task.FromResult(new MigrationResult(MigrationStatus.Success, newCatalogFilePath));
        }

        /// <summary>
        /// Mirrors one source folder into destDirectory. Loose preset files at its top level go
        /// through CopyLegacyPresets, and each readable subfolder goes to LoadPresetFromFolder,
        /// which recurses into plain folders.
        /// </summary>
        private void LoadPresetsFromFolder(string sourceDirectoryPath, IDirectoryInfo destDirectory)
        {
            // IsDirectoryAvailable also needs at least one entry in the folder, so a missing,
            // unreadable or empty folder is skipped without error.
            if (_migratorHelper.IsDirectoryAvailable(sourceDirectoryPath) == false)
            {
                return;
            }

            // The folder is already known to exist, so CreateDirectory here only yields a
            // directory info for it.
            var sourceDirectory = _fileSystem.Directory.CreateDirectory(sourceDirectoryPath);
            var presetFilesParent = GetPresetFiles(sourceDirectory, SearchOption.TopDirectoryOnly);
            CopyLegacyPresets(presetFilesParent, destDirectory);

            foreach (var dir in sourceDirectory.EnumerateDirectories().Where(IsDirectoryAvailable))
            {
                LoadPresetFromFolder(destDirectory, dir);
            }
        }

        private void LoadPresetFromFolder(IDirectoryInfo destDirectory, IDirectoryInfo dir)
        {
            // A subfolder whose extension is a supported preset extension is a preset bundle. Any
            // other subfolder is treated as a category and recreated under the same name.
            var extension = Path.GetExtension(dir.Name);
            var newPath = Path.Combine(destDirectory.FullName, dir.Name);

            if (IsPresetExtension(extension))
            {
                var newDirectory = _fileSystem.Directory.CreateDirectory(newPath);
                // When the bundle has a readable child with the contents folder name, only that
                // child's contents are copied; otherwise the whole bundle is copied.
                var contentDirectory = dir
                    .EnumerateDirectories()
                    .Where(IsDirectoryAvailable)
                    .FirstOrDefault(x => x.Name == _contentsDirectoryName);
                var preset = contentDirectory ?? dir;
                preset.CopyTo(newDirectory, true);

                var files = GetPresetFiles(newDirectory, SearchOption.AllDirectories);

                // A bundle must yield exactly one preset file. With none or several, the copied
                // folder is removed; for example, a bundle holding two supported files is dropped
                // entirely.
                if (files.Count == 1)
                {
                    var file = files.First();
                    if (TryUpdatePreset(file) == false)
                    {
                        // A failed update removes the folder that holds the preset file.
                        Directory.Delete(Directory.GetParent(file.FullName).FullName, true);
                    }
                }
                else
                {
                    Directory.Delete(newPath, true);
                }
            }
            else
            {
                // The category folder is created in the destination, then its source is processed
                // recursively with the same rules.
                var destinationDirectory = _fileSystem.Directory.CreateDirectory(newPath);
                LoadPresetsFromFolder(dir.FullName, destinationDirectory);
            }
        }

        private void CopyLegacyPresets(IEnumerable<IFileInfo> files, IDirectoryInfo destDirectory)
        {
            foreach (var file in files)
            {
                ExecuteSafe(() => CopyLegacyPreset(destDirectory, file));
            }
        }

        /// <summary>
        /// Wraps a loose preset file in its own folder so it matches the bundle layout: Warm.x
        /// becomes the folder Warm plus TemplateExtension, holding Warm.x. It is then updated like
        /// a bundle, and if the update fails that folder is deleted.
        /// </summary>
        private void CopyLegacyPreset(IDirectoryInfo destDirectory, IFileInfo file)
        {
            var presetName = Path.GetFileNameWithoutExtension(file.Name) + _appSettings.TemplateExtension;
            var targetDirectory = Path.Combine(destDirectory.FullName, presetName);
            var copyTo = Path.Combine(_fileSystem.Directory.CreateDirectory(targetDirectory).FullName, file.Name);

            var destinationFileInfo = file.CopyTo(copyTo, true);
            if (TryUpdatePreset(destinationFileInfo) == false)
            {
                Directory.Delete(Directory.GetParent(destinationFileInfo.FullName).FullName, true);
            }
        }

        /// <summary>
        /// The preset name is the folder name without its extension, so a folder named Warm plus
        /// TemplateExtension gives Warm. After a valid update, the file is renamed to the default
        /// preset name, helper files are removed and the folder is renamed to the uuid plus
        /// TemplateExtension.
        /// </summary>
        private bool TryUpdatePreset(IFileInfo destinationFileInfo)
        {
            var isValid = false;

            var directoryName = Directory.GetParent(destinationFileInfo.FullName).FullName;
            var presetName = Path.GetFileNameWithoutExtension(directoryName);

            if (TryUpdateLegacyFile(destinationFileInfo, presetName, out var presetGuid))
            {
                RenameLegacyFile(destinationFileInfo, _appSettings.DefaultPresetName);
                DeleteUnnecessaryFiles(directoryName);
                RenameLegacyDirectory(directoryName, presetGuid + _appSettings.TemplateExtension);

                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// Succeeds only when the mipl migrator converts the file and its uuid is a GUID. Otherwise
        /// a warning is logged and the copied file is left for the caller to delete.
        /// </summary>
        private bool TryUpdateLegacyFile(IFileInfo file, string presetName, out string presetGuid)
        {
            presetGuid = default;
            var isValid = false;

            var filePath = Path.GetFullPath(file.FullName);
            if (TryGetPlistFromFile(filePath, out var plistDictionaryNode) && TryValidatePreset(plistDictionaryNode))
            {
                UpdatePList(plistDictionaryNode, presetName, filePath, out presetGuid);
                isValid = true;
            }
            else
            {
                Log.Warning("Invalid preset: " + file.FullName);
            }

            return isValid;
        }

        /// <summary>
        /// Load plist xml node from <see cref="PrettyNamesDocument"/>
        /// </summary>
        /// <param name="pList">PList dictionary node</param>
        /// <param name="presetName">String preset name</param>
        /// <param name="filePath">String path to plist</param>
        private void UpdatePList(DictionaryNode pList, string presetName, string filePath, out string presetGuid)
        {
            // The uuid is read before any keys are removed. TryValidatePreset has already checked
            // that it is a GUID, and it becomes the preset's folder name.
            presetGuid = pList.GetValue<string>(_plistInfoProvider.UuidKey);
            foreach (var currentKeyToRemove in _keysToRemove)
            {
                pList.Remove(currentKeyToRemove);
            }

            // The name key gets the folder-derived preset name. A missing creation info dictionary
            // is added, so the app name and version can always be written.
            pList[_plistInfoProvider.NameKey] = new StringNode(presetName);
            var creationInfo = pList.GetValue<DictionaryNode>(_plistInfoProvider.CreationInfoKey);
            if (creationInfo == null)
            {
                creationInfo = new DictionaryNode();
                pList[_plistInfoProvider.CreationInfoKey] = creationInfo;
            }

            creationInfo[_plistInfoProvider.AppNameKey] = _appNameStringNode;
            creationInfo[_plistInfoProvider.VersionKey] = _defaultVersionStringNode;

            // FileMode.Create truncates the file, so the converted plist replaces the copied
            // original in XML form.
            using var fout = File.Open(filePath, FileMode.Create, FileAccess.Write);
            PList.Save(pList, fout, PListFormat.Xml);
        }

        private bool IsPresetExtension(string extension)
        {
            return _appSettings.ProcessingSettings.SupportedPresetFileExtensions.Contains(extension);
        }

        /// <summary>
        /// Valid only when the uuid key is present and its value parses as a GUID.
        /// </summary>
        private bool TryValidatePreset(DictionaryNode pList)
        {
            var isValid = pList.TryGetValueByKey(_plistInfoProvider.UuidKey, out string presetUuid) && presetUuid.IsGuid();
            if (isValid  == false)
            {
                Log.Info($"Preset has problems with uuid: {isValid}");
            }

            return isValid;
        }

        /// <summary>
        /// The move is skipped when the file already has the target name.
        /// </summary>
        private static void RenameLegacyFile(IFileInfo file, string presetName)
        {
            var presetPath = Path.Combine(Path.GetDirectoryName(file.FullName), presetName);

            if (file.Name != presetName)
            {
                File.Move(file.FullName, presetPath);
            }
        }

        private void DeleteUnnecessaryFiles(string parentDirectory)
        {
            foreach (var fileName in _unnecessaryFileNames)
            {
                var filePath = Path.Combine(parentDirectory, fileName);
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// If a folder with that uuid name already exists, the new copy is deleted instead, so of
        /// two presets with the same uuid only the first stays migrated.
        /// </summary>
        private static void RenameLegacyDirectory(string directoryPath, string name)
        {
            var renamedPresetPath = Path.Combine(Directory.GetParent(directoryPath).FullName, name);
            if (Directory.Exists(renamedPresetPath) == false)
            {
                Directory.Move(directoryPath, renamedPresetPath);
            }
            else
            {
                Directory.Delete(directoryPath, true);
            }
        }

        /// <summary>
        /// Keeps the files whose extension is in the supported preset extension list. The result is
        /// a list so callers can count it.
        /// </summary>
        private List<IFileInfo> GetPresetFiles(IDirectoryInfo presetsDirectory, SearchOption searchOption)
        {
            return presetsDirectory
                .EnumerateFiles("*", searchOption)
                .Where(file =>
                    _appSettings.ProcessingSettings.SupportedPresetFileExtensions
                    .Contains(Path.GetExtension(file.FullName))).ToList();
        }

        private bool IsDirectoryAvailable(IDirectoryInfo directory)
        {
            return _migratorHelper.IsDirectoryAvailable(directory);
        }

        /// <summary>
        /// Any exception from the mipl migrator is caught and logged, and the method returns false
        /// with a null node.
        /// </summary>
        private bool TryGetPlistFromFile(string filePath, out DictionaryNode plistDictionaryNode)
        {
            var isSuccess = false;
            plistDictionaryNode = default;
            
            try
            {
                plistDictionaryNode = _miplCoreMigrator.MigratePreset(filePath, _appVersion);
                isSuccess = true;
            }
            catch
            {
                Log.Warning("Mipl couldn't migrate preset: " + filePath);
            }

            return isSuccess;
        }

        /// <summary>
        /// Delegates to MigratorHelper, which logs and swallows only UnauthorizedAccessException
        /// and IOException.
        /// </summary>
        private static void ExecuteSafe(Action action)
        {
            MigratorHelper.ExecuteSafe(action);
        }
    }
}
