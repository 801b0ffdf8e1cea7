using System.IO;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Plugin;
using FenteNo.Core.Containers;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Infrastructure.Interfaces;
using Unity;

namespace FenteNo.DAM.Core.Containers
{
    /// <summary>
    /// The editor's managers plus those of the photo manager: the black list and the open
    /// catalog.
    /// </summary>
    public class DAMContainer : SWPhotoEditorContainer
    {
        private readonly IDAMPathsProvider _pathsProvider;
        private readonly IDAMSettings _settings;

        [InjectionConstructor]
        public DAMContainer(IUIController uiController, IDispatcher dispatcher, ITaskManager taskManager, IFiltersInfo filtersInfo,
            IPluginManager pluginManager, IPluginHelper pluginHelper, IHintExecutor hintExecutor, IImageWriterWrapper imageWriter,
            IDAMPathsProvider pathsProvider, IDAMSettings settings)
            : base(uiController, dispatcher, taskManager, filtersInfo, pluginManager, pluginHelper, hintExecutor, imageWriter)
        {
            _pathsProvider = pathsProvider;
            _settings = settings;
        }

        public BlackListManager BlackListManager { get; private set; }

        public override void InitManagers()
        {
            base.InitManagers();
            BlackListManager = new BlackListManager(_pathsProvider.GetBlackListFilePath());
        }

        /// <summary>
        /// Opens the catalog last used; false when there is none or its folder is gone.
        /// </summary>
        public Task<bool> InitDBManagerAsync()
        {
            string catalogPath = _settings.LastCatalogPath;
            if (string.IsNullOrEmpty(catalogPath) || !Directory.Exists(Path.GetDirectoryName(catalogPath)))
            {
                return Task.FromResult(false);
            }

            _pathsProvider.CatalogPathsProvider.SetCatalogFilePath(catalogPath);
            return Task.FromResult(true);
        }
    }
}
