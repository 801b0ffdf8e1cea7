using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Files.Export;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.ChecklistEvents;
using Common.Infrastructure.Events.LayersEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.CommandManagers;
using Common.Native.Helpers;
using Common.Settings;
using Common.Web.Licensing;
using FenteNo.DAM.Core.Containers;
using FenteNo.DAM.Core.Documents;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Onboarding;
using FenteNo.DAM.Core.Interfaces.Printing;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Storages;
using FenteNo.DAM.Infrastructure.Interfaces;
using Prism.Events;
using Unity;

namespace FenteNo.DAM.Core.Models.MainContent
{
    /// <summary>
    /// The main screen's model: it turns the panel events and commands into the screen's panel
    /// visibility, follows whether the current image is still loading, and opens the files that
    /// the program is started or called with. What an edition opens from an archive, a preset
    /// collection or an asset package is left to its subclass.
    /// </summary>
    public abstract class BaseMainContentModel
    {
        private const string ContainerArchiveExtension = ".zip";

        protected readonly DAMContainer _container;
        protected readonly IDAMPathsProvider _pathsProvider;
        protected readonly IPluginManager _pluginManager;
        protected readonly IPluginHelper _pluginHelper;
        protected readonly IArgumentsProvider _argumentsProvider;
        protected readonly IAppSettings _appSettings;
        protected readonly ILicenseChecker _licenseChecker;
        protected readonly IOnboardingService _onboardingService;

        private readonly PanelsVisibilityCommandManager _panelsVisibilityCommands;
        private bool _isPresetPanelVisible;
        private bool _isLibraryRightPanelVisible;
        private DAMLoader _loader;

        public event Action<bool> RightPanelVisibilityChanged;

        public event Action<bool> StripePanelVisibilityChanged;

        public event Action<bool> PresetPanelIsVisibilityChanged;

        public event Action<bool> ImageAttributesPanelVisibilityChanged;

        /// <summary>
        /// Raised with whether the library's right panel is shown and whether to animate it.
        /// </summary>
        public event Action<bool, bool> LibraryRightPanelVisibilityChanged;

        public event Action<bool> MaskingPanelVisibilityChanged;

        public event Action ImageLoadStateChanged;

        /// <summary>
        /// True from the moment a new image starts loading until its composer is ready; the image
        /// cannot be worked on meanwhile.
        /// </summary>
        public bool IsPreviewLoadState { get; private set; }

        /// <summary>
        /// Opens the photo manager's selected image in the editor.
        /// </summary>
        public DAMLoader Loader => _loader ??= IOContainer.Instance.Resolve<DAMLoader>();

        protected BaseMainContentModel(DAMContainer container,
            IDAMPathsProvider pathsProvider,
            IPluginManager pluginManager,
            IPluginHelper pluginHelper,
            IArgumentsProvider argumentsProvider,
            IAppSettings appSettings,
            ILicenseChecker licenseChecker,
            IOnboardingService onboardingService)
        {
            _container = container;
            _pathsProvider = pathsProvider;
            _pluginManager = pluginManager;
            _pluginHelper = pluginHelper;
            _argumentsProvider = argumentsProvider;
            _appSettings = appSettings;
            _licenseChecker = licenseChecker;
            _onboardingService = onboardingService;

            IEventAggregator eventAggregator = EventContainer.EventInstance.EventAggregator;
            eventAggregator.GetEvent<RightPanelVisibilityChanged>().Subscribe(OnRightPanelVisibilityChanged, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<FilmStripVisibilityChanged>().Subscribe(OnFilmStripVisibilityChanged, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<MaskingVisibilityChanged>().Subscribe(OnMaskingVisibilityChanged, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread, true);

            // The presets panel and the library's right panel are this screen's own: their
            // shared commands are answered here.
            _panelsVisibilityCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().PanelsVisibilityCommands;
            _panelsVisibilityCommands.ShowPresets.ActionExecute = () => SetPresetPanelVisible(!_isPresetPanelVisible);
            _panelsVisibilityCommands.ShowUserPresets.ActionExecute = () => SetPresetPanelVisible(true);
            _panelsVisibilityCommands.LibraryRightPanelVisibilityChange.ActionExecute = () => SetLibraryRightPanelVisible(!_isLibraryRightPanelVisible);

            IImageComposerStorage composerStorage = IOContainer.Instance.Resolve<IImageComposerStorage>();
            composerStorage.ComposerLoading += () => SetPreviewLoadState(true);
            composerStorage.ComposerChanged += composer => SetPreviewLoadState(false);

            // Exporting: the selected images through the export dialog or with the previous export's
            // parameters, or the open image back to the host that started the program as its
            // plugin; mailing and printing the selected images. The plugin's save menu hands the
            // shown, the selected or the edited images back to the host, and its export menu
            // exports them.
            FilesCommandManager filesCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands;
            filesCommands.Export.ActionExecute = () => ExportImages(SelectedImages(), false);
            filesCommands.ExportWithPreviousParameters.ActionExecute = () => ExportImages(SelectedImages(), true);
            filesCommands.ExportWithPreviousParameters.FunctionCanExecute = () => CommonSettings.Instance.ExportParameters != null;
            filesCommands.ExportJPEG100.ActionExecute = () => ExportImages(SelectedImages(), true, FileFormats.JPEG, 100);
            filesCommands.ExportJPEG80.ActionExecute = () => ExportImages(SelectedImages(), true, FileFormats.JPEG, 80);
            filesCommands.ExportTIFF16.ActionExecute = () => ExportImages(SelectedImages(), true, FileFormats.TIFF, bitDepth: 16);
            filesCommands.ExportTIFF8.ActionExecute = () => ExportImages(SelectedImages(), true, FileFormats.TIFF);
            filesCommands.Email.ActionExecute = () => MailImages(SelectedImages(), eventAggregator);
            filesCommands.ExportToPlugin.ActionExecute = () => ExportToPluginAsync(new[] { IOContainer.Instance.Resolve<DAMStorage>().SelectedModel }, composerStorage, eventAggregator).DontAwaitLogError();
            filesCommands.ExportAllToPlugin.ActionExecute = () => ExportToPluginAsync(ShownImages(), composerStorage, eventAggregator).DontAwaitLogError();
            filesCommands.ExportSelectedToPlugin.ActionExecute = () => ExportToPluginAsync(SelectedImages(), composerStorage, eventAggregator).DontAwaitLogError();
            filesCommands.ExportEditedToPlugin.ActionExecute = () => ExportToPluginAsync(EditedImages(), composerStorage, eventAggregator).DontAwaitLogError();
            filesCommands.ExportEditedToPlugin.FunctionCanExecute = () => EditedImages().Length > 0;
            filesCommands.LrExportAll.ActionExecute = () => ExportImages(ShownImages(), false);
            filesCommands.LrExportSelected.ActionExecute = () => ExportImages(SelectedImages(), false);
            filesCommands.LrExportEdited.ActionExecute = () => ExportImages(EditedImages(), false);
            filesCommands.LrExportAllWithPrevious.ActionExecute = () => ExportImages(ShownImages(), true);
            filesCommands.LrExportSelectedWithPrevious.ActionExecute = () => ExportImages(SelectedImages(), true);
            filesCommands.LrExportEditedWithPrevious.ActionExecute = () => ExportImages(EditedImages(), true);
            filesCommands.LrExportEditedWithPrevious.FunctionCanExecute = () => CommonSettings.Instance.ExportParameters != null && EditedImages().Length > 0;
            filesCommands.Print.ActionExecute = () => IOContainer.Instance.Resolve<IPrintModel>().Print();
            // The file menu's plugins item opens the window that installs the program into its hosts.
            CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().DamFilesCommands.ShowPluginManager.ActionExecute =
                () => IOContainer.Instance.Resolve<IPluginDialogCreator>().ShowInstallWindow();
        }

        /// <summary>
        /// Opens the files named on the program's command line. In plugin mode the host's
        /// arguments belong to the plugin manager and are left alone.
        /// </summary>
        public Task CheckAppArgsAsync(bool isStarting = false)
        {
            if (_pluginManager.IsPluginMode)
            {
                return Task.CompletedTask;
            }

            return OpenArgumentsAsync(_argumentsProvider.Args, isStarting);
        }

        /// <summary>
        /// Opens the files passed to the program while it runs.
        /// </summary>
        public Task CheckAppArgsAsync(IReadOnlyCollection<string> arguments)
        {
            return OpenArgumentsAsync(arguments, false);
        }

        protected abstract Task LoadSWPhotoEditorContainerAsync(string containerPath);

        protected abstract Task LoadPresetCollectionAsync(string presetCollectionPath);

        protected abstract Task LoadAssetsCollectionAsync(string assetsCollectionPath);

        /// <summary>
        /// Archives (their config.json tells what they hold) and preset files go to their loaders,
        /// folders to the assets loader, and every other existing file is opened as an image; the
        /// program's own switches, which name no file, are skipped. At start the images open as a
        /// new import; later they are added to the current project.
        /// </summary>
        private async Task OpenArgumentsAsync(IReadOnlyCollection<string> arguments, bool isStarting)
        {
            var images = new List<string>();
            foreach (string path in arguments ?? Array.Empty<string>())
            {
                if (Directory.Exists(path))
                {
                    await LoadAssetsCollectionAsync(path).KeepContext();
                }
                else if (!File.Exists(path))
                {
                    continue;
                }
                else if (IsPresetFile(path))
                {
                    await LoadPresetCollectionAsync(path).KeepContext();
                }
                else if (string.Equals(Path.GetExtension(path), ContainerArchiveExtension, StringComparison.OrdinalIgnoreCase))
                {
                    await LoadSWPhotoEditorContainerAsync(path).KeepContext();
                }
                else
                {
                    images.Add(path);
                }
            }

            if (images.Count == 0)
            {
                return;
            }

            DAMFilesCommandManager filesCommands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().DamFilesCommands;
            if (isStarting)
            {
                filesCommands.OpenDraggedImages.Execute(images);
            }
            else
            {
                filesCommands.OpenDraggedImagesToNonEmptyProject.Execute(images);
            }
        }

        private bool IsPresetFile(string path)
        {
            string extension = Path.GetExtension(path);
            return string.Equals(extension, _appSettings.PresetExtensionWithDot, StringComparison.OrdinalIgnoreCase)
                   || _appSettings.ProcessingSettings.SupportedPresetFileExtensions.Contains(extension, StringComparer.OrdinalIgnoreCase);
        }

        private void OnRightPanelVisibilityChanged(bool isVisible)
        {
            RightPanelVisibilityChanged?.Invoke(isVisible);
        }

        private void OnFilmStripVisibilityChanged(bool isVisible)
        {
            StripePanelVisibilityChanged?.Invoke(isVisible);
        }

        private void OnMaskingVisibilityChanged(bool isVisible)
        {
            MaskingPanelVisibilityChanged?.Invoke(isVisible);
        }

        /// <summary>
        /// The image attributes bar belongs to the library: it is asked for in the gallery and
        /// not elsewhere.
        /// </summary>
        private void OnNavigationToModule(NavigationToViewEnum view)
        {
            bool isLibrary = view == NavigationToViewEnum.Gallery || view == NavigationToViewEnum.DAM;
            ImageAttributesPanelVisibilityChanged?.Invoke(isLibrary);
        }

        private void SetPresetPanelVisible(bool isVisible)
        {
            _isPresetPanelVisible = isVisible;
            PresetPanelIsVisibilityChanged?.Invoke(isVisible);
        }

        /// <summary>
        /// A change asked for by the user is animated.
        /// </summary>
        private void SetLibraryRightPanelVisible(bool isVisible)
        {
            _isLibraryRightPanelVisible = isVisible;
            LibraryRightPanelVisibilityChanged?.Invoke(isVisible, true);
        }

        /// <summary>
        /// The images picked in the gallery, or else the selected one.
        /// </summary>
        private static IDAMImageModel[] SelectedImages()
        {
            DAMStorage storage = IOContainer.Instance.Resolve<DAMStorage>();
            return storage.MultiselectedModels?.Count > 0
                ? storage.MultiselectedModels.ToArray()
                : new[] { storage.SelectedModel }.Where(x => x != null).ToArray();
        }

        /// <summary>
        /// The images of the library's node shown in the gallery.
        /// </summary>
        private static IDAMImageModel[] ShownImages() => IOContainer.Instance.Resolve<INodeManager>().CurrentNode?.Images.ToArray() ?? Array.Empty<IDAMImageModel>();

        private static IDAMImageModel[] EditedImages() => ShownImages().Where(image => image.GetImageWasEdited()).ToArray();

        /// <summary>
        /// Through the export dialog, or straight with the previous export's settings, in the
        /// given format, quality and bit depth when they are given (the export menu's fixed
        /// formats).
        /// </summary>
        private static void ExportImages(IDAMImageModel[] images, bool withPreviousParameters, FileFormats? format = null, int quality = 0, int bitDepth = 8)
        {
            if (images.Length == 0)
            {
                return;
            }

            CommonSettings.Instance.ExportType = ExportType.Image;
            IExportDialog dialog = IOContainer.Instance.Resolve<IExportDialog>();
            ImageExportInformationProvider[] providers = images.Select(x => new ImageExportInformationProvider(x)).ToArray();
            if (withPreviousParameters)
            {
                dialog.ExportWithParameters(providers, images, ExportParametersType.Export, null, format, quality, bitDepth);
            }
            else
            {
                dialog.Show(providers, images, ExportParametersType.Export);
            }
        }

        /// <summary>
        /// Exports the images as JPEG, with the previous export's other settings, into a folder of
        /// their own under the temporary folder, and once the export has ended hands the files
        /// written to the mail program as the attachments of a new message.
        /// </summary>
        private static void MailImages(IDAMImageModel[] images, IEventAggregator eventAggregator)
        {
            if (images.Length == 0)
            {
                return;
            }

            CommonSettings.Instance.ExportType = ExportType.Mail;
            var mail = new MapiMail();
            ImageExported exported = eventAggregator.GetEvent<ImageExported>();
            Action send = null;
            send = () =>
            {
                exported.Unsubscribe(send);
                mail.Send();
            };
            exported.Subscribe(send, ThreadOption.UIThread, true);
            ImageExportInformationProvider[] providers = images.Select(x => new ImageExportInformationProvider(x)).ToArray();
            IOContainer.Instance.Resolve<IExportDialog>().ExportWithParameters(providers, images, ExportParametersType.Export, mail, FileFormats.JPEG, folder: mail.Folder);
        }

        /// <summary>
        /// Renders each image whole and hands it to the host, and tells the getting-started
        /// checklist. The open image is rendered by the editor's composer; any other by one made
        /// for it and let go afterwards.
        /// </summary>
        private static async Task ExportToPluginAsync(IReadOnlyCollection<IDAMImageModel> images, IImageComposerStorage composerStorage, IEventAggregator eventAggregator)
        {
            images = images.Where(image => image != null).ToArray();
            if (images.Count == 0)
            {
                return;
            }

            IExportDialog exportDialog = IOContainer.Instance.Resolve<IExportDialog>();
            await (exportDialog.StartExportComposerAsync() ?? Task.CompletedTask).KeepContext();
            exportDialog.StartExportForPlugin();
            try
            {
                foreach (IDAMImageModel image in images)
                {
                    IImageComposer composer = composerStorage.CurrentImageComposer;
                    bool isOwnComposer = composer?.ImageGuid != image.Guid;
                    if (isOwnComposer)
                    {
                        composer = IOContainer.Instance.Resolve<IImageComposerCreator>().CreateComposerForGalleryImage(image);
                    }

                    var rendered = new TaskCompletionSource<IExportImageInfo>();
                    Action<IExportImageInfo> onRendered = info => rendered.TrySetResult(info);
                    composer.ExportRequested += onRendered;
                    try
                    {
                        var infoProvider = new ImageExportInformationProvider(image);
                        composer.GenerateDataForExport(new IntSize(infoProvider.OriginalImageWidth, infoProvider.OriginalImageHeight), false);
                        exportDialog.ExportImagePlugin(await rendered.Task.KeepContext(), infoProvider);
                    }
                    finally
                    {
                        composer.ExportRequested -= onRendered;
                        if (isOwnComposer)
                        {
                            composer.CleanComposer();
                            composer.ShutDown();
                            composer.Dispose();
                        }
                    }
                }

                eventAggregator.GetEvent<ExportedToPsPlugin>().Publish();
            }
            finally
            {
                exportDialog.FinishExportForPlugin();
            }
        }

        private void SetPreviewLoadState(bool isPreviewLoadState)
        {
            IsPreviewLoadState = isPreviewLoadState;
            ImageLoadStateChanged?.Invoke();
        }
    }
}
