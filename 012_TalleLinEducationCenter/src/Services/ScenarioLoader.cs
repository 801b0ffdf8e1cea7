/*
 * Loads tutorial scenarios from a scenario.json kept beside the current catalog, and copies the
 * tutorial's sample images, state files and resources into versioned folders. InitScenarios runs
 * before every lookup and copy, and it reloads only when a copy is requested or the catalog path
 * has changed. Loading sets _currentVersion, which then names the tutorial folder and decides
 * which older version folders are removed. Each file copy logs and swallows its own failure, so a
 * missing source just leaves its destination absent. In plugin mode nothing is loaded.
 */
using Common.Core.Interfaces;
using Common.Core.Storages.Files;
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics.Loggers;
using FenteNo.DAM.Core.Interfaces.Tutorial;
using FenteNo.DAM.Infrastructure.Interfaces;
using TalleLin.EducationCenter.Interfaces;
using TalleLin.EducationCenter.Models;
using TalleLin.EducationCenter.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Unity;
using FenteNo.DAM.Core.Settings;

namespace TalleLin.EducationCenter.Services
{
    public class ScenarioLoader : IScenarioLoaderService
    {
        #region fields
        private readonly ElementStepFactory _elementStepFactory;
        private readonly IPluginHelper _pluginHelper;
        private readonly IRenderManager _renderManager;
        private readonly ICacheManager _cacheManager;
        private IDAMPathsProvider _pathsProvider;
        /// <summary>
        /// Fixed folder and file names that combine into paths such as the executable's
        /// Data\Tutorials\Images folder or the catalog's Sample Images folder.
        /// </summary>
        private const string ScenarioFileName = "scenario.json";
        private const string DataDir = "Data";
        private const string ScenarioDir = "Tutorials";
        private const string SampleImagesDir = "Sample Images";
        private const string ImagesDir = "Images";
        private const string StatesDir = "States";
        private const string ResourcesDir = "Resources";
        /// <summary>
        /// Catalog path the scenarios were last loaded for; it is compared with the current setting
        /// to decide whether to reload.
        /// </summary>
        private string _catalogFileName;
        /// <summary>
        /// Loaded scenario view models; null after a missing or unreadable scenario file, because
        /// CreateScenarios returns null then.
        /// </summary>
        private List<IScenarioViewModel> _allScenarios = new List<IScenarioViewModel>();
        /// <summary>
        /// Version from the loaded scenario.json; 0 means nothing is loaded, which disables the
        /// copy and gives an empty tutorial folder.
        /// </summary>
        private int _currentVersion;
        #endregion
        #region constructors
        [InjectionConstructor]
        public ScenarioLoader(IDAMPathsProvider pathsProvider,
            ElementStepFactory elementStepFactory, IPluginHelper pluginHelper, IRenderManager renderManager, ICacheManager cacheManager)
        {
            _elementStepFactory = elementStepFactory;
            _pathsProvider = pathsProvider;
            _pluginHelper = pluginHelper;
            _renderManager = renderManager;
            _cacheManager = cacheManager;
        }
        #endregion
        #region methods
        /// <summary>
        /// Does not trigger a load, so this is empty before the first lookup and can be null after
        /// a failed load.
        /// </summary>
        public IEnumerable<IScenarioViewModel> GetAllScenarios() => _allScenarios;

        public IScenarioViewModel GetScenarioById(int id)
        {
            // Loads first so that a changed catalog is picked up; the result is null when nothing
            // is loaded or no scenario has this id.
            InitScenarios();
            return _allScenarios?.FirstOrDefault(x => x.Id == id);
        }

        public IEnumerable<IScenarioInfo> CopyImagesToTutorialDirectory()
        {
            // Forces a reload that first copies the app's scenario.json over the catalog copy, so
            // _currentVersion holds the app's version before the cleanup runs.
            InitScenarios(true);
            // Must follow the reload, because the range of folders it deletes comes from
            // _currentVersion.
            CleanUpOldTutorial();
            var scenariosInfo = new List<IScenarioInfo>();
            if (_currentVersion != 0)
            {
                // Source images live under the executable's Data\Tutorials\Images; states are
                // copied to the cache folder and resources to the app resource folder.
                var pathToImages = Path.Combine(Path.GetDirectoryName(_pathsProvider.GetAppExeFullPath()), DataDir, ScenarioDir, ImagesDir);
                var newPathToImages = GetTutorialFolder();
                CreateDirectory(newPathToImages);
                // ToList makes a new list to iterate, and each scenario adds one entry even when
                // its source image file is absent.
                _allScenarios?.ToList().ForEach(scenario =>
                 scenariosInfo.Add(CopyImageToTutorialDirectory(scenario, pathToImages, newPathToImages, _pathsProvider.GetCacheFolderPath(), _pathsProvider.GetAppResourcePath())));
            }
            return scenariosInfo;
        }
        public bool TutorialUpdateIsNeeded()
        {
            // The app's copy is compared with the catalog's copy: with no catalog copy an update
            // is needed, and otherwise only a lower catalog version counts.
            var scenarioFile = Path.Combine(GetPathToAppScenarioFile(), ScenarioFileName);
            var scenarioUserFile = Path.Combine(Path.GetDirectoryName(SettingsProvider.DAMSettings.LastCatalogPath), SampleImagesDir, ScenarioFileName);
            if (File.Exists(scenarioUserFile))
            {
                var appScenario = Load(scenarioFile);
                var userScenario = Load(scenarioUserFile);
                var appVersion = appScenario?.Version;
                var userVersion = userScenario?.Version;
                // The lifted comparison is false when either version is null, so an unreadable
                // file means no update; for example user 2 and app 3 give true, while 3 and 3 give
                // false.
                return (userVersion < appVersion) && userVersion.HasValue && appVersion.HasValue;
            }
            return true;
        }
        public void AddPreloadedResources()
        {
            // Hands the cache manager five pairs, each mapping a preinstall resource file to a
            // fixed file name under the app resource path.
            var pathToLuts = new LutResourcesProvider(_pathsProvider).GetPreinstallResourcesDirectoryPath();
            var pathToSkies = new SkyReplacementResourcesProvider(_pathsProvider).GetPreinstallResourcesDirectoryPath();
            var imageFilesDir = _pathsProvider.GetAppResourcePath();
            var resources = new Dictionary<string, string>
            {
                { Path.Combine(pathToLuts, "Creative\\Candlelight.cube"), Path.Combine(imageFilesDir, "A31CD347-5B99-4148-ADCC-CEED62418CC5.CUBE") },
                { Path.Combine(pathToLuts, "Cinematic Toning\\San Diego.cube"), Path.Combine(imageFilesDir, "8B1C7248-712B-4F0F-A193-E7C92AADCCD5.cube") },
                { Path.Combine(pathToSkies, "Dramatic Sunset\\Dramatic Sunset 2.jpg"), Path.Combine(imageFilesDir, "4F55E59A-D20A-4991-9E97-FBA51DFD7D9D.jpg") },
                { Path.Combine(pathToSkies, "Starry Night\\Starry Night 2.jpg"), Path.Combine(imageFilesDir, "E06223F3-875A-45B6-96EC-02AE515308D6.jpg") },
                { Path.Combine(pathToSkies, "Bright Blue Sky\\Bright Blue Sky 1.jpg"), Path.Combine(imageFilesDir, "0AAB210D-9F16-4E3F-9BB3-6DF27AEAB61F.jpg") }
            };
            _cacheManager.AddPreloadedResourcesToCache(resources);
        }
        public string GetTutorialFolder()
        {
            // For example, version 3 gives the data folder's Sample Images\3, while version 0
            // gives an empty string, so the result is meaningful only after a successful load.
            return _currentVersion != 0 
                ? Path.Combine(_pathsProvider.GetDataFolderPath(), SampleImagesDir, $"{_currentVersion}") 
                : string.Empty;
        }
        private void CleanUpOldTutorial()
        {
            if (_currentVersion != 0)
            {
                // Range(1, version - 1) covers every older version: version 3 deletes folders 1
                // and 2, version 1 deletes none, and the current folder is kept.
                foreach (var index in Enumerable.Range(1, _currentVersion - 1))
                {
                    var directory = Path.Combine(_pathsProvider.GetDataFolderPath(), SampleImagesDir, $"{index}");
                    if (Directory.Exists(directory))
                    {
                        DirectoryOperationsHelper.SafeDeleteDirectory(directory);
                    }
                }
            }
        }
        /// <summary>
        /// Logs and returns false when creation throws, but callers ignore the result, so later
        /// copies into a missing folder fail and are logged one file at a time.
        /// </summary>
        private static bool CreateDirectory(string newPathToImages)
        {
            try
            {
                if (!Directory.Exists(newPathToImages))
                {
                    FileSystemHelper.CreateDirectory(newPathToImages);
                }
                return true;
            }
            catch (Exception e) { Log.Error(e); return false; }
        }

        private string GetPathToAppScenarioFile()
        {
            return Path.Combine(Path.GetDirectoryName(_pathsProvider.GetAppExeFullPath()), DataDir, ScenarioDir);
        }

        /// <summary>
        /// Resolves against _catalogFileName, so it gives the right folder only after InitScenarios
        /// has set that field.
        /// </summary>
        private string GetPathToScenarioFile()
        {
            return Path.Combine(Path.GetDirectoryName(_catalogFileName), SampleImagesDir);
        }

        private bool CopyScenarioFileToTutorialDirectory()
        {
            try
            {
                var pathToData = GetPathToAppScenarioFile();
                var pathToScenario = GetPathToScenarioFile();
                var fileName = Path.Combine(pathToData, ScenarioFileName);
                var newFileName = Path.Combine(pathToScenario, ScenarioFileName);
                CreateDirectory(pathToScenario);
                // forceCopy replaces the catalog copy whenever the app file exists, so on a copy
                // run the app's file and its version take precedence.
                CopyTutorialFile(fileName, newFileName, true);
                return true;
            }
            catch (Exception e) { Log.Error(e); return false; }
        }
        private void InitScenarios(bool isNeedCopyImages = false)
        {
            // For example, with the catalog unchanged and no copy requested, the cached list is
            // reused; switching catalogs or requesting a copy rebuilds it.
            var isCatalogChanged = string.IsNullOrEmpty(_catalogFileName) || _catalogFileName != SettingsProvider.DAMSettings.LastCatalogPath;
            if (!_pluginHelper.IsPluginMode && (isNeedCopyImages || isCatalogChanged))
            {
                // Unhooks the old scenarios and resets the version before loading, so a failed
                // load leaves version 0 and a null list instead of old data.
                CleanScenarios();
                // Must be set before the path is built below, because GetPathToScenarioFile reads
                // it.
                _catalogFileName = SettingsProvider.DAMSettings.LastCatalogPath;
                if (isNeedCopyImages)
                    CopyScenarioFileToTutorialDirectory();
                var scenarioFile = Path.Combine(GetPathToScenarioFile(), ScenarioFileName);
                _allScenarios = CreateScenarios(scenarioFile);
            }
        }
        private void CleanScenarios()
        {
            _allScenarios?.ForEach((scenario) => scenario.UnHookInterfaceElements());
            _allScenarios = null;
            _currentVersion = 0;
        }
        private static IScenarioInfo CopyImageToTutorialDirectory(IScenarioViewModel scenario, string pathToImages, string newPathToImages,
            string pathToStates, string pathToResources)
        {
            // The destination always uses ImageFileName, while the source is OriginalFileName when
            // that is set.
            var newFileName = Path.Combine(newPathToImages, scenario.ImageFileName);
            CopyTutorialFile(string.IsNullOrEmpty(scenario.OriginalFileName) ? Path.Combine(pathToImages, scenario.ImageFileName) : Path.Combine(pathToImages, scenario.OriginalFileName),
                             newFileName);
            CopyStateAndResources(scenario, pathToImages, pathToStates, pathToResources);
            return new ScenarioInfo
            {
                ImageFile = newFileName,
                Id = scenario.Id,
                ImageFileState = scenario.ImageFileState,
                StateResources = scenario.StateResources
            };
        }

        private static void CopyStateAndResources(IScenarioViewModel scenario, string pathToImages, string pathToStates, string pathToResources)
        {
            // Only scenarios with a state file copy anything here; sources come from the States
            // and States\Resources folders that sit next to the Images folder.
            if (!string.IsNullOrEmpty(scenario.ImageFileState))
            {
                var dataDir = Path.GetDirectoryName(pathToImages);
                var newStateFileName = Path.Combine(pathToStates, scenario.ImageFileState);
                CopyTutorialFile(Path.Combine(dataDir, StatesDir, scenario.ImageFileState), newStateFileName);
                if (scenario.StateResources != null)
                {
                    foreach (var res in scenario.StateResources)
                        CopyTutorialFile(Path.Combine(dataDir, StatesDir, ResourcesDir, res), Path.Combine(pathToResources, res));
                }
            }
        }
        private static void CopyTutorialFile(string sourceFileName, string destFileName, bool forceCopy = false)
        {
            try
            {
                // A missing source is skipped without a log entry; without forceCopy an existing
                // destination is kept, so repeated runs do not overwrite earlier copies.
                if (File.Exists(sourceFileName))
                {
                    if (forceCopy || !File.Exists(destFileName))
                        File.Copy(sourceFileName, destFileName, true);
                }
            }
            catch (Exception e) { Log.Error(e); }
        }

        private List<IScenarioViewModel> CreateScenarios(string fileName)
        {
            var scenariosData = Load(fileName);
            List<IScenarioViewModel> viewModels = null;
            if (scenariosData != null)
            {
                // The version is stored before any view model is built, so it stays set even when
                // building a scenario fails.
                _currentVersion = scenariosData.Version;
                viewModels = new List<IScenarioViewModel>();
                try
                {
                    // A failing scenario stops the loop and is logged, and the scenarios built
                    // before it stay in the returned list; a null Scenarios list gives an empty
                    // list.
                    scenariosData.Scenarios.ForEach(scenario => viewModels.Add(new ScenarioViewModel(scenario, _elementStepFactory, _renderManager)));
                }
                catch (Exception e) { Log.Error("Can't create onboarding scenarios", e); }
            }
            return viewModels;
        }

        private static ScenariosData Load(string fileName)
        {
            // Returns null for a missing file or for any read or parse error, and callers treat
            // that as no scenarios and no known version.
            if (!File.Exists(fileName))
                return null;
            try
            {
                var jsonString = File.ReadAllText(fileName);
                return JsonSerializer.Deserialize<ScenariosData>(jsonString);
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }
        }
        #endregion
    }
}
