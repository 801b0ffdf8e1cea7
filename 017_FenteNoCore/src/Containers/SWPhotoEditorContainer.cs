/*
 * Holds the editor's core services. The constructor stores the dispatcher, task manager, UI
 * controller and filter info. InitManagers later resolves the load manager, plugin saver,
 * deserializer and render manager from IOContainer.Instance. Those resolved properties stay null
 * until InitManagers runs, so it must be called before any of them is read. Document teardown goes
 * through OnDocumentCleaned, which moves CleanDocument onto a background task.
 */
using Unity;
using Common.Core;
using System;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Interfaces;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using CyraTo;
using Common.Core.DataModels;
using FenteNo.Core.Documents;

namespace FenteNo.Core.Containers
{
    public class SWPhotoEditorContainer
    {
        #region Constructor

        /// <summary>
        /// Marked so that Unity uses this constructor when it builds the container from its
        /// registrations.
        /// </summary>
        [InjectionConstructor]
        public SWPhotoEditorContainer(IUIController uiController,
            IDispatcher dispatcher, ITaskManager taskManager, IFiltersInfo filtersInfo,
            IPluginManager pluginManager, IPluginHelper pluginHelper, 
            FenteNo.Core.Interfaces.Tutorial.IHintExecutor hintExecutor,
            IImageWriterWrapper imageWriter)
        {
            UIDispatcher = dispatcher;
            TaskManager = taskManager;
            UIController = uiController;
            _filtersInfo = filtersInfo;
        }

        #endregion

        #region Members

        /// <summary>
        /// Optional: InitManagers calls Load on it only when it is non-null.
        /// </summary>
        private readonly IFiltersInfo _filtersInfo;

        #endregion

        #region properties

        public IRenderManager RenderManager { get; protected set; }

        public IOperationManager OperationManager { get; protected set; }

        public IUIController UIController { get; }

        public IDispatcher UIDispatcher { get; }

        public ILoadManager<ILuminarImageDocument> LoadManager { get; protected set; }

        public ITaskManager TaskManager { get; protected set; }

        public IPluginSaver PluginSaver { get; protected set; }

        public Common.Core.Interfaces.IDeserializeSpecific<ILuminarImageDocument> DeserializeSpecific { get; set; }

        #endregion

        #region virtual methods

        /// <summary>
        /// Fills the settable manager properties; until this runs, LoadManager, PluginSaver,
        /// DeserializeSpecific and RenderManager hold null.
        /// </summary>
        public virtual void InitManagers()
        {
            _filtersInfo?.Load();

            // Resolved as the concrete SWPhotoEditorLoadManager type rather than through its
            // interface, and the deserializer two lines below as the concrete
            // LuminarDeserializeSpecific.
            LoadManager = IOContainer.Instance.Resolve<FenteNo.Core.Managers.SWPhotoEditorLoadManager>();
            PluginSaver = IOContainer.Instance.Resolve<IPluginSaver>();
            DeserializeSpecific = IOContainer.Instance.Resolve<LuminarDeserializeSpecific>();
            RenderManager = IOContainer.Instance.Resolve<IRenderManager>();
        }

        /// <summary>
        /// Detaches a document's services by disposing its cache manager and then clearing the
        /// references to it, the document info, the serializer and the flip/rotate service. If any
        /// step throws, the exception is logged as a warning and the remaining assignments are
        /// skipped.
        /// </summary>
        protected virtual void CleanDocument(ILuminarImageDocument document)
        {
            try
            {
                document.CacheManager?.Dispose();
                document.DocumentInfo = null;
                document.SerializeSpecific = null;
                document.FlipRotateImageService = null;
                document.CacheManager = null;
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }

            // Sits outside the try, so a full garbage collection is requested even when clearing
            // the document failed.
            GC.Collect();
        }

        /// <summary>
        /// Matches the Action&lt;ILuminarImageDocument&gt; shape of
        /// LuminarImageDocument.DocumentCleaned. The cleanup is queued on the thread pool and not
        /// awaited, so the caller returns before the document is cleared.
        /// </summary>
        protected void OnDocumentCleaned(ILuminarImageDocument document)
        {
            Task.Run(() =>
            {
                CleanDocument(document);
            });
        }

        #endregion
    }
}
