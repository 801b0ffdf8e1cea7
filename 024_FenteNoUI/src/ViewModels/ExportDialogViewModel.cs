/*
 * Runs an image export dialog: it builds export parameters from the info providers and, on Export,
 * renders each image through an image composer and writes it out. A single image is exported by
 * subscribing to one composer event and awaiting a TaskCompletionSource. Several images are
 * exported on a background thread that handles the queue head, blocks on a fresh
 * TaskCompletionSource and then removes that head. The composer event handlers complete that wait,
 * so they and the export methods share _currentComposer, _requestedExportParameters,
 * _firstImageInLine and _exportTaskCompletionSource. Each handler unsubscribes itself, cleans the
 * composer, clears the field and sets the result in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common.Core.Interfaces;
using Common.Files.Export;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Events.ChecklistEvents;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Interfaces.Plugin;
using Common.MVVM;
using Common.Web.Helpers;
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Storages;
using FenteNo.UI.DataModels;
using FenteNo.UI.Models;
using FenteNo.UI.ViewModels.Dialogs;
using Window = System.Windows.Window;

namespace FenteNo.UI.ViewModels
{
	/// <summary>
	/// ExportDialog ViewModel.
	/// </summary>
	public class ExportDialogViewModel : ObservableItem
	{
		/// <summary>
		/// Released by the composer event handlers to end the wait for the current image; a new one
		/// is created per image and set back to null once the wait returns.
		/// </summary>
		private TaskCompletionSource _exportTaskCompletionSource;

		#region Fields

		private ExportDialogModel _exportDialogModel;

		private ParametersViewModel _parameters;

		private readonly IPerformanceLogger _logger;
        private readonly DAMStorage _damStorage;
        private readonly IEnumerable<IDAMImageModel> _images;
        private readonly IPluginManager _pluginManager;
        private readonly IPluginHelper _pluginHelper;
        private readonly IPathValidator _pathValidator;
        private readonly IEnumerable<IExportInformationProvider> _infoProviders;
        private readonly IImageComposerStorage _composerStorage;
        private readonly IImageComposerCreator _composerCreator;
        private readonly IImageWriterWrapper _imageWriter;

		// Commands
		private DelegateCommand _selectFolderCommand;

		private DelegateCommand<Window> _cancelCommand;
		private DelegateCommand<Window> _exportCommand;
		private DelegateCommand<TextCompositionEventArgs> _previewTextInputCommand;
        private IApplicationInfo _applicationInfo;

        #endregion

        #region Properties

        private const string ExportPhaseString = "ExportImages";

        /// <summary>
        /// True only with exactly one provider; a null provider list compares null with 1 and so
        /// gives false.
        /// </summary>
        public bool IsSingleImageExport => _infoProviders?.Count() == 1;

        /// <summary>
        /// Gets or sets view model instance with export parameters.
        /// </summary>
        public ParametersViewModel Parameters
        {
            get { return _parameters; }
            set
            {
                _parameters = value;
                RaisePropertyChanged(nameof(Parameters));
            }
        }

        /// <summary>
        /// The fields below are written by the export methods and read by the event handlers, so
        /// one image's state has to stay in place until its handler has run.
        /// </summary>
        private ExportParameters _requestedExportParameters;
        private ConcurrentList<IDAMImageModel> _imagesToExport;
        private List<FileExportParameters> _parametersToExport;
        private IDAMImageModel _firstImageInLine;
        private IImageComposer _currentComposer;
        /// <summary>
        /// Counts the batch images that ExportImages reported as written; it is reset at the start
        /// of each batch and sent to analytics only when above zero.
        /// </summary>
        private int _multiExportedImagesNumber;

		#endregion

		#region Commands

		public DelegateCommand SelectFolderCommand
        {
            get
            {
                return _selectFolderCommand ?? (_selectFolderCommand =
                           new DelegateCommand(SelectFolderCommandExecute));
            }
        }

        public DelegateCommand<Window> CancelCommand
        {
            get
            {
                return _cancelCommand ??
                       (_cancelCommand = new DelegateCommand<Window>(CancelCommandExecute));
            }
        }

        public DelegateCommand<Window> ExportCommand
        {
            get
            {
                // CanExecute is checked again whenever the size or file-name callbacks set in
                // InitParametersViewModel raise RaiseCanExecuteChanged.
                return _exportCommand ??
                       (_exportCommand = new DelegateCommand<Window>(ExportCommandExecute, ExportCommandCanExecute));
            }
        }

        public DelegateCommand<TextCompositionEventArgs> PreviewTextInputCommand
        {
            get
            {
                return _previewTextInputCommand ?? (_previewTextInputCommand =
                           new DelegateCommand<TextCompositionEventArgs>(PreviewTextInputCommandExecute));
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// exportEvents is passed on unchanged to the ExportDialogModel that Init creates.
        /// </summary>
        public ExportDialogViewModel(IPluginManager pluginManager,
            IPluginHelper pluginHelper, IEnumerable<IExportInformationProvider> infoProviders,
            IEnumerable<IDAMImageModel> images, IPathValidator pathValidator, IApplicationInfo applicationInfo,
            IImageComposerStorage imageComposerStorage, IImageComposerCreator composerCreator,
            DAMStorage damStorage, IImageWriterWrapper imageWriter, ExportParametersType exportParametersType, IExportCallback exportEvents = null)
        {
            _pluginManager = pluginManager;
            _pluginHelper = pluginHelper;
            _infoProviders = infoProviders;
            _pathValidator = pathValidator;
            _applicationInfo = applicationInfo;
            _imageWriter = imageWriter;
            _composerStorage = imageComposerStorage;
            _composerCreator = composerCreator;

            _logger = LoggersFactory.CreatePerformanceLogger();
            _damStorage = damStorage;
            _images = images;

            Init(exportParametersType, exportEvents);
        }
        #endregion

        #region Methods

        /// <summary>
        /// The model must exist before InitParametersViewModel runs, because that method asks it
        /// for the default file path.
        /// </summary>
        private void Init(ExportParametersType exportParametersType, IExportCallback exportCallback = null)
        {
            _exportDialogModel = new ExportDialogModel(_pluginManager, _pluginHelper, _pathValidator, _applicationInfo, _imageWriter, exportCallback);
            InitParametersViewModel(exportParametersType);
        }

        /// <summary>
        /// With no providers, _parameters stays null, and ExportCommandCanExecute then returns
        /// false.
        /// </summary>
        private void InitParametersViewModel(ExportParametersType exportParametersType)
        {
            if (_infoProviders != null && _infoProviders.Any())
            {
                // The first provider supplies the default file name and folder even when several
                // images are exported.
                var provider = _infoProviders.FirstOrDefault();
                if (IsSingleImageExport)
                {
                    _parameters = new ParametersViewModel(exportParametersType, provider.OriginalImageWidth,
                    provider.OriginalImageHeight, false);
                }
                else
                {
                    // For a batch, the starting dimensions come from the provider whose image Guid
                    // matches the selected model; if none matches, width and height start at 0.
                    var selectedInfoProvider = _infoProviders.FirstOrDefault(x =>
                            x.OriginalImageGuid == _damStorage.SelectedModel.Guid);

                    _parameters = new ParametersViewModel(exportParametersType, selectedInfoProvider?.OriginalImageWidth ?? 0,
                        selectedInfoProvider?.OriginalImageHeight ?? 0, true);
                }

                var fileName = _exportDialogModel.GetFilePath(provider);

                if (!string.IsNullOrEmpty(fileName))
                {
                    _parameters.SetOriginalFileName(fileName);
                    // Only the folder of the suggested path becomes the export location; the full
                    // path is kept as the original file name.
                    _parameters.FileLocationPath = Path.GetDirectoryName(fileName);
                }

                // These callbacks keep the Export button's enabled state in step with edits to the
                // size and the file name.
                Parameters.ResizeParameters.SizeChanged = () => ExportCommand.RaiseCanExecuteChanged();
                Parameters.ExportParameters.FileNameChanged = () => ExportCommand.RaiseCanExecuteChanged();
            }
        }

        #region Commands Action

        private void SelectFolderCommandExecute()
        {
            SelectDirectoryName();
        }

        /// <summary>
        /// Returns true only when the user confirms a folder. The browser opens at the folder of
        /// the current FilePath, but only if that folder exists.
        /// </summary>
        public bool SelectDirectoryName()
        {
            var folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            var currentFilePath = _parameters.FilePath;
            if (!string.IsNullOrEmpty(currentFilePath))
            {
                var directory = System.IO.Path.GetDirectoryName(currentFilePath);
                if (Directory.Exists(directory)) 
                {
                    folderBrowser.SelectedPath = directory;
                }
            }

            var result = folderBrowser.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                _parameters.FileLocationPath = folderBrowser.SelectedPath;
                return true;
            }

            return false;
        }

        private void CancelCommandExecute(Window window)
        {
            window.Close();
            // When running as the Lightroom plugin, the window is closed without telling the
            // export model.
            if (!_pluginHelper.IsLightroomPlugin)
            {
                _exportDialogModel.CloseDialog();
            }
        }

        /// <summary>
        /// Being async void, this handler can't pass exceptions back to the command, so they are
        /// logged and reported here. The window closes before the export starts.
        /// </summary>
        private async void ExportCommandExecute(Window window)
        {
            try
            {
                _logger.WriteLogStart(ExportPhaseString, writePerfString: true);
                window?.Close();
                await ExportImagesAsync();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                Analytics.Send(AnalyticsEventsEnum.ExportFailed, null);
            }
        }

        private bool ExportCommandCanExecute(Window window)
        {
            return Parameters != null && Parameters.ResizeParameters.CanExport() && Parameters.ExportParameters.CanExport();
        }
        #endregion

        /// <summary>
        /// Publishes ExportStarted, reports the format, color space and quality, and opens progress
        /// sized to the provider count. It then takes either the single-image path or the batch
        /// path.
        /// </summary>
        private async Task ExportImagesAsync()
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<ExportStarted>().Publish();
            Dictionary<string, string> eventAttributes = new Dictionary<string, string>
            {
                {"Format", _parameters.SelectedFormat.GetDescription()},
                {"Color Space", _parameters.SelectedColorSpace.GetDescription()},
                {"Quality", _parameters.Quality.ToString()}
            };
            Analytics.Send(AnalyticsEventsEnum.ExportData, eventAttributes);

            string filePath = _parameters.FileLocationPath;
            _exportDialogModel.ShowProgress(new CancellationTokenSource(), _infoProviders.Count());

            if (IsSingleImageExport)
            {
                // Created before any handler is subscribed, so a handler that fires at once finds
                // it ready to complete.
                _exportTaskCompletionSource = new TaskCompletionSource();
                var infoProvider = _infoProviders.First();
                var parameters = _parameters.AsExportParameters(infoProvider);
                parameters.FilePathOriginalMiddle = infoProvider.OriginalImagePath;
                _requestedExportParameters = parameters;
                var intSize = new IntSize(parameters.Width, parameters.Height);
                // The stored composer is reused only if it already holds this image. Otherwise a
                // gallery composer is created. With no images, the stored composer is used as it
                // is.
                _currentComposer = _composerStorage.CurrentImageComposer;
                var image = _images.FirstOrDefault();
                if (image != null)
                {
                    if (_currentComposer?.ImageGuid != image.Guid)
                    {
                        _currentComposer = _composerCreator.CreateComposerForGalleryImage(image);
                    }
                }

                // DNG is written by the composer and reported through ExportStatusRequested; other
                // formats are rendered and handed back through ExportRequested.
                if (_parameters.ExportParameters.FileFormat == FileFormats.DNG)
                {
                    _currentComposer.ExportStatusRequested += OnExportStatusRequested;
                    if (_exportDialogModel.ExportDngImage(infoProvider, _requestedExportParameters, _pluginManager.IsPluginMode))
                    {
                        // The extension becomes the enum name, so "photo.jpg" turns into
                        // "photo.DNG".
                        _currentComposer.ExportCurrentImageToDNG(Path.ChangeExtension(parameters.ExportFilePath, parameters.FileFormat.ToString()));
                    }
                    else
                    {
                        // When ExportDngImage declines, no status event will come, so the handler
                        // is removed and the wait is completed here.
                        _currentComposer.ExportStatusRequested -= OnExportStatusRequested;
                        _exportTaskCompletionSource.SetResult();
                        _exportDialogModel.RaiseHideProgress();
                    }
                }
                else
                {
                    _currentComposer.ExportRequested += OnExportRequested;
                    // The render result arrives in OnExportRequested, which writes the file and
                    // releases the wait.
                    _currentComposer.GenerateDataForExport(intSize, parameters.GetIsTransparencyForRenderExport());
                }
                // Clearing the source after the wait stops a late event from reaching a completed
                // source.
                await _exportTaskCompletionSource.Task;
                _exportTaskCompletionSource = null;
            }
            else
            {
                if (_infoProviders.Any())
                {
                    var parametersToExport = _parameters.AsExportParameters(_infoProviders);

                    // Video items are skipped; each remaining image finds its parameters later by
                    // matching the provider's image path.
                    _imagesToExport = _images.Where(x => !x.IsVideo).ToConcurrentList();
                    _parametersToExport = parametersToExport;
                    await HandleMultiExportAsync();
                }
            }
        }

        private async Task HandleMultiExportAsync()
        {
            // Runs on a pool thread because the loop blocks with Task.Wait for each image.
            await Task.Run(() =>
            {
                _multiExportedImagesNumber = 0;
                // The loop ends when the queue is empty, or early when a cancel handler has
                // cleared it.
                while (_imagesToExport?.Count > 0)
                {
                    _exportTaskCompletionSource = new TaskCompletionSource();

                    // The queue head stays in the list until its export wait has returned, and is
                    // then removed.
                    _firstImageInLine = _imagesToExport.First();
                    _currentComposer = _composerStorage.CurrentImageComposer;
                    if (_currentComposer?.ImageGuid != _firstImageInLine.Guid)
                    {
                        _currentComposer = _composerCreator.CreateComposerForGalleryImage(_firstImageInLine);
                    }

                    // Takes the parameters whose provider path equals the image path, so each
                    // image keeps its own size and format.
                    _requestedExportParameters =
                        _parametersToExport.FirstOrDefault(x => x.InfoProvider.OriginalImagePath == _firstImageInLine.GetImagePath()).Parameters;
                    var intSize = new IntSize(_requestedExportParameters.Width, _requestedExportParameters.Height);
                    if (_requestedExportParameters.FileFormat == FileFormats.DNG)
                    {
                        _currentComposer.ExportStatusRequested += OnMultiExportStatusRequested;
                        var infoProvider = _infoProviders.FirstOrDefault(x =>
                            x.OriginalImageGuid == _firstImageInLine.Guid);
                        try
                        {
                            // The batch uses ExportDngImages, not the single-image ExportDngImage.
                            if (_exportDialogModel.ExportDngImages(infoProvider, _requestedExportParameters, _pluginManager.IsPluginMode))
                            {
                                _currentComposer.ExportCurrentImageToDNG(Path.ChangeExtension(_requestedExportParameters.ExportFilePath, _requestedExportParameters.FileFormat.ToString()));
                            }
                            else
                            {
                                // Nothing was exported, so the handler is removed, the composer is
                                // cleaned and the wait is completed directly.
                                _currentComposer.ExportStatusRequested -= OnMultiExportStatusRequested;
                                CleanComposer(_currentComposer).DontAwait();
                                _currentComposer = null;
                                _exportTaskCompletionSource.SetResult();
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            // A cancel clears the queue so the loop stops after this pass.
                            // TrySetResult is used because the wait must end and a second set must
                            // not throw.
                            _logger.WriteLogCancel(ExportPhaseString);
                            _currentComposer.ExportStatusRequested -= OnMultiExportStatusRequested;
                            CleanComposer(_currentComposer).DontAwait();
                            _currentComposer = null;
                            _imagesToExport.Clear();
                            _exportDialogModel.RaiseHideProgress();
                            _exportTaskCompletionSource.TrySetResult();
                        }
                    }
                    else
                    {
                        _currentComposer.ExportRequested += OnMultiExportRequested;
                        _currentComposer.GenerateDataForExport(intSize, _requestedExportParameters.GetIsTransparencyForRenderExport());
                    }
                    // Blocks this pool thread until the handler for this image sets the result.
                    _exportTaskCompletionSource.Task.Wait();
                    _exportTaskCompletionSource = null;
                    _imagesToExport.Remove(_firstImageInLine);
                }
                if (_multiExportedImagesNumber > 0)
                {
                    Analytics.Send(AnalyticsEventsEnum.ExportMultipleImages, _multiExportedImagesNumber);
                }
                _exportDialogModel.RaiseHideProgress();
                // Only the parameters of the last handled image are saved.
                _exportDialogModel.SaveExportParameters(_requestedExportParameters, false);
                EventContainer.EventInstance.EventAggregator.GetEvent<ImageExported>().Publish();
                _logger.WriteLogEnd(ExportPhaseString);
            });
        }

        /// <summary>
        /// Batch DNG handler. It detaches itself and cleans the composer, and it writes EXIF to the
        /// file only when status is true.
        /// </summary>
        private void OnMultiExportStatusRequested(bool status)
        {
            try
            {
                if (_currentComposer != null)
                {
                    _currentComposer.ExportStatusRequested -= OnMultiExportStatusRequested;
                    CleanComposer(_currentComposer).DontAwait();
                    _currentComposer = null;
                    if (status)
                    {
                        _exportDialogModel.SetExifToDNGImage(_requestedExportParameters);
                    }
                }
            }
            finally
            {
                // The result is set even when _currentComposer is null or the EXIF step throws,
                // so the batch loop always advances.
                _exportTaskCompletionSource.SetResult();
            }
        }

        /// <summary>
        /// Batch render handler. It writes the rendered image with the head image's provider and
        /// counts a success. It then releases the composer and disposes the exported bitmap.
        /// </summary>
        private void OnMultiExportRequested(IExportImageInfo exportImageInfo)
        {
            try
            {
                if (_currentComposer != null)
                {
                    _currentComposer.ExportRequested -= OnMultiExportRequested;
                    var infoProvider = _infoProviders.FirstOrDefault(x =>
                        x.OriginalImagePath == _firstImageInLine.GetImagePath());
                    if (_exportDialogModel.ExportImages(exportImageInfo, infoProvider, _requestedExportParameters))
                    {
                        _multiExportedImagesNumber++;
                    }
                    CleanComposer(_currentComposer).DontAwait();
                    _currentComposer = null;
                    exportImageInfo.GetExportedImage()?.Dispose();
                }
            }
            catch (OperationCanceledException)
            {
                _logger.WriteLogCancel(ExportPhaseString);
                // Clearing the queue makes the batch loop exit after this image's wait returns.
                _imagesToExport.Clear();
                _exportDialogModel.RaiseHideProgress();
            }
            finally
            {
                // Uses ?. because the source may already have been set back to null after a wait
                // has ended.
                _exportTaskCompletionSource?.SetResult();
            }
        }

        /// <summary>
        /// Single-image DNG handler. It asks for cleanup only when the composer's image is the
        /// selected model's image. Progress is hidden in the finally block, even if the EXIF step
        /// throws.
        /// </summary>
        private void OnExportStatusRequested(bool status)
        {
            try
            {
                var infoProvider = _infoProviders.First();
                if (_currentComposer != null)
                {
                    _currentComposer.ExportStatusRequested -= OnExportStatusRequested;
                    // CleanComposer then acts only if this composer is not the stored current
                    // composer.
                    if (_damStorage.SelectedModel?.DBImage?.Guid == _currentComposer.ImageGuid)
                    {
                        CleanComposer(_currentComposer).DontAwait();
                    }
                    _currentComposer = null;
                    if (status)
                    {
                        _exportDialogModel.SetExifToDNGImage(_requestedExportParameters);
                    }
                }
                _logger.WriteLogEnd(ExportPhaseString);
            }
            finally
            {
                _exportTaskCompletionSource.SetResult();
                _exportDialogModel.RaiseHideProgress();
            }
        }

        /// <summary>
        /// Single-image render handler. It writes the file before it detaches, and it always
        /// releases the awaiting ExportImagesAsync.
        /// </summary>
        private void OnExportRequested(IExportImageInfo exportImageInfo)
        {
            try
            {
                var infoProvider = _infoProviders.First();
                _exportDialogModel.ExportImage(exportImageInfo, infoProvider, _requestedExportParameters,
                    _pluginManager.IsPluginMode, false);
                if (_currentComposer != null)
                {
                    _currentComposer.ExportRequested -= OnExportRequested;
                    if (_damStorage.SelectedModel?.DBImage?.Guid == _currentComposer.ImageGuid)
                    {
                        CleanComposer(_currentComposer).DontAwait();
                    }
                    _currentComposer = null;
                    exportImageInfo.GetExportedImage()?.Dispose();
                }
                _logger.WriteLogEnd(ExportPhaseString);
            }
            finally
            {
                _exportTaskCompletionSource.SetResult();
            }
        }

        /// <summary>
        /// Leaves the stored current composer untouched and tears down any other. Task.Yield
        /// returns control to the caller first, so handlers that don't await this go on at once.
        /// </summary>
        private async Task CleanComposer(IImageComposer composer)
        {
            if (composer != _composerStorage.CurrentImageComposer)
            {
                await Task.Yield();
                composer.CleanComposer();
                composer.ShutDown();
                composer.Dispose();
            }
        }

        /// <summary>
        /// True when the text has no non-digit character: "42" gives true, "4a" gives false, and an
        /// empty string gives true.
        /// </summary>
        private static bool IsTextNumeric(string str)
        {
            return !new Regex("[^0-9]").IsMatch(str);
        }

        private void PreviewTextInputCommandExecute(TextCompositionEventArgs args)
        {
            // Setting Handled on preview input stops WPF from inserting non-numeric text.
            args.Handled = !IsTextNumeric(args.Text);
        }

        #endregion
    }
}
