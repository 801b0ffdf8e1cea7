/*
 * Runs the last selected extra Ps plug-in on the current image. The image is exported to a temp
 * file through ExportDialogModel and the plug-in manager applies the plug-in to that file. On
 * success the file is loaded back through the shared texture loader and RefreshExtraPluginsEvent
 * is published. The temp file is deleted afterwards whatever the outcome, and delete errors are
 * ignored.
 */
using Common.Core.Interfaces;
using Common.Files.Export;
using Common.Infrastructure;
using Common.Infrastructure.Events;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Core.Models.Image;
using Prism.Events;
using System;
using System.IO;
using System.Threading;
using Common.Infrastructure.Enums;
using EventContainer = Common.Infrastructure.Logics.EventContainer;
using Path = System.IO.Path;
using File = System.IO.File;
using Common.Infrastructure.Logics.Loggers;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using Unity;

namespace FenteNo.UI.Models
{
    public class ExtraPluginModel
    {
        /// <summary>
        /// Replaced with a new instance on each ExportToExtraPlugin call.
        /// </summary>
        private ExportDialogModel _exportDialogModel;


        private readonly IExportInformationProvider _infoProvider;
        private readonly IPluginManager _pluginManager;
        private readonly IPluginHelper _pluginHelper;
        private readonly IPathValidator _pathValidator;
        private readonly IImageWriterWrapper _imageWriter;
        private readonly IApplicationInfo _applicationInfo;
        private IEventAggregator _eventAggregator;
        public Func<bool> RequestOverwrite;

        public ExtraPluginModel(IExportInformationProvider infoProvider, IPluginManager pluginManager, IPluginHelper pluginHelper,
            IPathValidator pathValidator, IApplicationInfo applicationInfo, IImageWriterWrapper imageWriter)
        {
            _infoProvider = infoProvider.OrThrowIfNull(nameof(infoProvider));
            _pluginManager = pluginManager;
            _pluginHelper = pluginHelper;
            _imageWriter = imageWriter;

            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _pathValidator = pathValidator;
            _applicationInfo = applicationInfo;
            _exportDialogModel = new ExportDialogModel(_pluginManager, pluginHelper,  _pathValidator, _applicationInfo, _imageWriter);
        }

        public void ExportToExtraPlugin()
        {
            string pluginTitle = _pluginManager.LastSelectedExtraPsPluginTitle;
            string pluginPath = _pluginManager.LastSelectedExtraPsPluginPath;
            if (_infoProvider == null)
            {
                return;
            }

            // Stops early when the manager reports the primary plug-in as not installed and has
            // handled that case.
            if (_pluginManager.HandleNotInstalledPrimaryPlugin(pluginTitle))
                return;

            _exportDialogModel = new ExportDialogModel(_pluginManager,_pluginHelper, _pathValidator, _applicationInfo, _imageWriter);

            // No image info is passed. useTempFolder places the export in the system temp folder
            // under the original file name, deleting any older copy there first.
            string path = _exportDialogModel.ExportImagePlugin(null, _infoProvider, useTempFolder:true);
            // The result is loaded and the plug-in list refreshed only when the manager reports
            // success.
            if (ApplyPsPlugin(path, pluginTitle, pluginPath))
            {
                AddImageLayerAfterCurrent(path, pluginTitle);
                _eventAggregator.GetEvent<RefreshExtraPluginsEvent>().Publish();
            }
            // Cleanup runs after both success and failure; a failed delete is ignored.
            if (File.Exists(path))
                try
                {
                    File.Delete(path);
                }
                catch
                {
                }
        }
        private bool ApplyPsPlugin(string path, string pluginTitle, string pluginPath)
        {
            return _pluginManager.ApplyPsPlugin(path, pluginTitle, pluginPath);
        }
        
        /// <summary>
        /// Resolved from the application container on first use and then shared by all instances.
        /// </summary>
        private static readonly Lazy<IImageReaderWrapper> _imageReader = new Lazy<IImageReaderWrapper>(() => ApplicationEnvironment.IOContainer.Instance.Resolve<IImageReaderWrapper>());

        private static readonly Lazy<ITextureLoader> _textureLoader =
            new Lazy<ITextureLoader>(() => ApplicationEnvironment.IOContainer.Instance.Resolve<ITextureLoader>());
        private void AddImageLayerAfterCurrent(string path, string pluginTitle)
        {
            if (_infoProvider == null)
            {
                return;
            }

            _textureLoader.Value.LoadImage(_imageReader.Value, path, true, true, CancellationToken.None);
        }
    }
}
