using System.IO;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.ImageProcessing.Base;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Plugin;
using FenteNo.Core.Containers;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Core.Storages;
using FenteNo.DAM.History.Manager;
using FenteNo.DAM.Infrastructure.Interfaces;
using Unity;

namespace FenteNo.DAM.Core.Containers
{
    /// <summary>
    /// The editor's managers plus those of the photo manager: the black list, the catalog, the
    /// gallery's selection, the attribute commands, the rotate and flip commands, and undo and
    /// redo.
    /// </summary>
    public class DAMContainer : SWPhotoEditorContainer
    {
        private readonly IDAMPathsProvider _pathsProvider;
        private readonly IDAMSettings _settings;
        private readonly ProjectsStorage _projectsStorage;
        private readonly ICatalogDialog _catalogDialog;

        [InjectionConstructor]
        public DAMContainer(IUIController uiController, IDispatcher dispatcher, ITaskManager taskManager, IFiltersInfo filtersInfo,
            IPluginManager pluginManager, IPluginHelper pluginHelper, IHintExecutor hintExecutor, IImageWriterWrapper imageWriter,
            IDAMPathsProvider pathsProvider, IDAMSettings settings, DBManager dbManager, ProjectsStorage projectsStorage, ICatalogDialog catalogDialog)
            : base(uiController, dispatcher, taskManager, filtersInfo, pluginManager, pluginHelper, hintExecutor, imageWriter)
        {
            _pathsProvider = pathsProvider;
            _settings = settings;
            DBManager = dbManager;
            _projectsStorage = projectsStorage;
            _catalogDialog = catalogDialog;
        }

        public BlackListManager BlackListManager { get; private set; }

        public DBManager DBManager { get; }

        public GalleryManager GalleryManager { get; private set; }

        public AttributesManager AttributesManager { get; private set; }

        /// <summary>
        /// The photo manager's selection; null until InitManagers.
        /// </summary>
        public DAMStorage Storage { get; private set; }

        /// <summary>
        /// The copies of the files that the open catalog's edits use; null until InitManagers.
        /// </summary>
        public ICacheManager CacheManager { get; private set; }

        public override void InitManagers()
        {
            base.InitManagers();
            BlackListManager = new BlackListManager(_pathsProvider.GetBlackListFilePath());
            GalleryManager = IOContainer.Instance.Resolve<GalleryManager>();
            AttributesManager = IOContainer.Instance.Resolve<AttributesManager>();
            Storage = IOContainer.Instance.Resolve<DAMStorage>();
            CacheManager = IOContainer.Instance.Resolve<ICacheManager>();
            IOContainer.Instance.Resolve<CatalogFilesManager>();
            IOContainer.Instance.Resolve<CatalogBackupManager>();
            IOContainer.Instance.Resolve<IFlipRotateHandler>();
            IOContainer.Instance.Resolve<DAMHistoryManager>();
        }

        /// <summary>
        /// Opens the catalog used last; at the first start a new catalog is made and kept as the
        /// first project. A catalog used last that is gone, or that can be neither opened nor
        /// restored from a backup, gives way to a new or another catalog (the catalog dialog).
        /// </summary>
        public async Task<bool> InitDBManagerAsync()
        {
            string catalogPath = _settings.LastCatalogPath;
            if (string.IsNullOrEmpty(catalogPath))
            {
                catalogPath = DBManager.GetNextCatalogPath();
                _projectsStorage.AddProject(catalogPath, _projectsStorage.GetNextAvailableName());
            }
            else if (!File.Exists(catalogPath))
            {
                await _catalogDialog.ShowCatalogNotFoundDialogAsync(catalogPath);
                catalogPath = _settings.LastCatalogPath;
            }

            try
            {
                await DBManager.OpenCatalogAsync(catalogPath);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                await _catalogDialog.ShowCatalogNotFoundDialogAsync(catalogPath);
                await DBManager.OpenCatalogAsync(_settings.LastCatalogPath);
            }

            return true;
        }

        /// <summary>
        /// Lets go of the cache's knowledge of the closing catalog's files.
        /// </summary>
        public void Dispose()
        {
            CacheManager?.Dispose();
        }
    }
}
