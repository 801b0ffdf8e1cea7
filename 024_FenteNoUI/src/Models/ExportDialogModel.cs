/*
 * Drives image export for the export dialog and for plug-in round trips. It picks target paths,
 * runs them through the path validator and fills ExportParameters from the information provider.
 * It then hands the work to an ImageExporter and publishes progress and finish events on the
 * shared Prism event aggregator. ShowProgress must run before any export method, because it stores
 * the CancellationTokenSource and progress reporter those methods read. The single-image
 * ExportImage and ExportImagePlugin end by raising finish events, while ExportImages and
 * ExportDngImages report one progress step per call and throw when cancelled.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using Common.Core.Interfaces;
using Common.Core.Models.Export;
using Common.Files.Export;
using Common.Infrastructure;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Plugin;
using Common.Infrastructure.Events.ChecklistEvents;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;
using Common.ImageProcessing.Primitives;
using Common.Localizer.Helpers;
using Common.Settings;
using Common.Web.Helpers;
using Prism.Events;
using Common.Infrastructure.Mediators;
using EventContainer = Common.Infrastructure.Logics.EventContainer;


namespace FenteNo.UI.Models
{
    /// <summary>
    /// Implements method for export dailog view model.
    /// </summary>
    public class ExportDialogModel
    {
        /// <summary>
        /// Set by ShowProgress; every export method checks it before writing and passes its token
        /// to the exporter.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private readonly IEventAggregator _eventAggregator;
        private readonly IPluginManager _pluginManager;

        private readonly IPluginHelper _pluginHelper;

        private readonly IExportCallback _exportCallback;

        private readonly IPathValidator _pathValidator;

        private readonly ImageExporter _imageExporter;
        /// <summary>
        /// Created by ShowProgress; ExportImages and ExportDngImages advance it by one item per
        /// call.
        /// </summary>
        private ExportProgressReporter _reporter;


        /// <summary>
        /// Initializes a new instance of the <see cref="ExportDialogModel"/> class.
        /// </summary>
        /// <param name="pluginManager">Plug-in manager object.</param>
        /// <param name="pluginHelper">Plug-in helper object.</param>
        /// <param name="exportCallback">The export notificator.</param>
        /// <param name="pathValidator">The path validator.</param>
        /// <param name="applicationInfo">Application info provider object.</param>
        public ExportDialogModel(IPluginManager pluginManager, IPluginHelper pluginHelper, 
            IPathValidator pathValidator, IApplicationInfo applicationInfo, IImageWriterWrapper imageWriter, IExportCallback exportCallback = null)
        {
            _pluginManager = pluginManager;
            _pluginHelper = pluginHelper;
            _exportCallback = exportCallback;

            // Taken from the global event container rather than injected, so every instance
            // publishes on the same aggregator.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            _pathValidator = pathValidator;

            _imageExporter = new ImageExporter(applicationInfo, imageWriter);

            // Resets the validator for the current host, passing whether this is the Lightroom
            // plug-in; the batch methods later set CanApplyToAll on this same validator.
            _pathValidator.ResetToDefault(_pluginManager.IsLightroomPlugin);
        }

        /// <summary>
        /// Retrieves the file path for the export.
        /// </summary>
        public string GetFilePath(IExportInformationProvider infoProvider)
        {
            infoProvider = infoProvider ?? throw new ArgumentNullException(nameof(infoProvider));
            string filePath;

            // In plug-in mode outside Lightroom the export goes back over the original image path;
            // standalone and Lightroom exports build a .jpg name in the last used export folder.
            if (_pluginManager.IsPluginMode && !_pluginManager.IsLightroomPlugin)
            {
                filePath = infoProvider.OriginalImagePath;
            }
            else
            {
                var lastPath = CommonSettings.Instance.ExportParameters.ExportFilePath;
                // Uses the fallback folder when no previous path was saved or its folder no longer
                // exists. Example: saved path C:\Out\a.jpg with C:\Out present and ExportFileName
                // shot.png gives C:\Out\shot.jpg.
                var directory = string.IsNullOrEmpty(lastPath) || !Directory.Exists(Path.GetDirectoryName(lastPath))
                    ? ExportParameters.GetFallbackDirectory()
                    : Path.GetDirectoryName(lastPath);

                var fileName = Path.GetFileNameWithoutExtension(infoProvider.ExportFileName) + ".jpg";
                filePath = Path.Combine(directory, fileName);
            }

            return filePath;
        }

        /// <summary>
        /// Gets the image size.
        /// </summary>
        public static Size GetImageSize(IExportInformationProvider infoProvider)
        {
            infoProvider = infoProvider ?? throw new ArgumentNullException(nameof(infoProvider));

            int originalImageWidth = infoProvider.OriginalImageWidth;
            int originalWidth = infoProvider.OriginalImageHeight;

            return new Size(originalImageWidth, originalWidth);
        }

        /// <summary>
        /// Closes the dialog.
        /// </summary>
        public void CloseDialog()
        {
            // Closing reports Cancelled, so ExportFinished listeners can tell it apart from the
            // Success raised after an export.
            RaiseExportFinished(ExportResultEnum.Cancelled);
        }
        /// <summary>
        /// Exports the image.
        /// </summary>
        /// <param name="exportImageInfo">Image information.</param>
        /// <param name="infoProvider">Export information provider.</param>
        /// <param name="parameters">Export parameters.</param>
        /// <param name="isPluginMode">Indicates whether models is in plugin mode.</param>
        /// <param name="isExportToPlugin">Indicates whether models is in export to plugin mode.</param>
        public void ExportImage(IExportImageInfo exportImageInfo, IExportInformationProvider infoProvider, ExportParameters parameters, bool isPluginMode,
            bool isExportToPlugin)
        {
            infoProvider = infoProvider.OrThrowIfNull(nameof(infoProvider));
            parameters = parameters.OrThrowIfNull(nameof(parameters));

            // Only a plug-in host with export-to-plugin set counts as a plug-in export. That flag
            // relaxes validation, forces transparency and makes the written file be imported back
            // into the host.
            bool isPluginExport = isPluginMode && isExportToPlugin;

            string filePath = parameters.ExportFilePath;
            // ValidatePath may replace filePath through ref. When it rejects the path or
            // cancellation was requested, nothing is written and parameters are not saved, yet the
            // finish events below still fire.
            if (!_cancellationTokenSource.IsCancellationRequested &&
                _pathValidator.ValidatePath(filePath, ref filePath, isPluginExport))
            {
                try
                {
                    parameters.ExportFilePath = filePath;
                    parameters.FlipRotateInfo = infoProvider.FlipRotateInfo;
                    parameters.Rating = infoProvider.Rating;

                    // The OR-assignment turns transparency on for plug-in exports but never clears
                    // a value the caller already set.
                    parameters.IsSaveTransparency |= isPluginExport;

                    ExportImage(exportImageInfo, infoProvider, parameters, _cancellationTokenSource.Token, isPluginExport);

                    if (!isPluginExport)
                    {
                        Analytics.Send(AnalyticsEventsEnum.SingleJpgExportToDisk, 1);
                    }
                }
                catch (OperationCanceledException)
                {
                }

                // A cancelled export is swallowed above, so this save and the finish events still
                // run. Plug-in exports skip the save so their paths do not replace the stored
                // standalone settings.
                SaveExportParameters(parameters, isPluginMode && isExportToPlugin);
            }

            // Progress is hidden unless exporting to a plug-in, and ExportFinished(Success) is
            // published only outside plug-in mode. ImageExported is published in every case.
            RaiseExportFinishedEvents(hideProgress: !isExportToPlugin, raiseEvents: !isPluginMode);
        }

        /// <summary>
        /// Exports the Dng image.
        /// </summary>
        /// <param name="infoProvider">Export information provider.</param>
        /// <param name="parameters">Export parameters.</param>
        /// <param name="isPluginMode">Indicates whether models is in plugin mode.</param>
        public bool ExportDngImage(IExportInformationProvider infoProvider, ExportParameters parameters, bool isPluginMode)
        {
            parameters = parameters.OrThrowIfNull(nameof(parameters));
            infoProvider = infoProvider.OrThrowIfNull(nameof(infoProvider));

            // The text of FileFormat.ToString() replaces the current extension, e.g. a.jpg with a
            // format printing as Dng becomes a.Dng.
            string filePath = Path.ChangeExtension(parameters.ExportFilePath, parameters.FileFormat.ToString());

            // Validation runs before cancellation is checked, and its result is returned even when
            // cancellation then blocks the update.
            bool resultValidate = _pathValidator.ValidatePath(filePath, ref filePath, isPluginMode);
            
            // No image is written here; only the path and rating are stored and saved.
            // SetExifToDNGImage writes EXIF to the file at that path through the same
            // ImageExporter.
            if (!_cancellationTokenSource.IsCancellationRequested & resultValidate)
            {
                try
                {
                    parameters.ExportFilePath = filePath;
                    parameters.Rating = infoProvider.Rating;
                }
                catch (OperationCanceledException)
                {
                }
                SaveExportParameters(parameters, isPluginMode);
            }
            return resultValidate;
        }
        /// <summary>
        /// Batch counterpart of ExportDngImage. It sets CanApplyToAll, validates with plug-in mode
        /// off and also copies FlipRotateInfo, but does not save parameters. It always advances the
        /// reporter by one item, then throws OperationCanceledException if the batch was cancelled,
        /// which ends the caller's loop.
        /// </summary>
        public bool ExportDngImages(IExportInformationProvider infoProvider, ExportParameters parameters, bool isPluginMode)
        {
            _pathValidator.CanApplyToAll = true;
            CancellationToken token = _cancellationTokenSource.Token;

            infoProvider = infoProvider.OrThrowIfNull(nameof(infoProvider));
            parameters = parameters.OrThrowIfNull(nameof(parameters));

            string filePath = Path.ChangeExtension(parameters.ExportFilePath, parameters.FileFormat.ToString());
            bool resultValidate = _pathValidator.ValidatePath(filePath, ref filePath, false);

            if (!_cancellationTokenSource.IsCancellationRequested & resultValidate){
                try
                {
                    parameters.ExportFilePath = filePath;
                    parameters.FlipRotateInfo = infoProvider.FlipRotateInfo;
                    parameters.Rating = infoProvider.Rating;
                } catch (OperationCanceledException)
                {}
            }
            _reporter.ReportProgress(1);
            token.ThrowIfCancellationRequested();
            return resultValidate;
        }
        /// <summary>
        /// Sets exif to exported DNG image.
        /// </summary>
        /// <param name="parameters">Export parameters.</param>
        public void SetExifToDNGImage(ExportParameters parameters)
        {
            _imageExporter.SetExifToDNGFile(parameters);
        }
        /// <summary>
        /// Exports the list of images.
        /// </summary>
        /// <param name="imageData">Image information.</param>
        /// <param name="infoProvider">Export information provider.</param>
        /// <param name="parameters">Export parameters.</param>
        public bool ExportImages(IExportImageInfo imageData, IExportInformationProvider infoProvider, ExportParameters parameters)
        {
            // Stays false unless the image was actually written; a rejected path and a
            // cancellation both return false.
            bool result = false;

            _pathValidator.CanApplyToAll = true;
            infoProvider = infoProvider.OrThrowIfNull(nameof(infoProvider));
            parameters = parameters.OrThrowIfNull(nameof(parameters));

            string filePath = parameters.ExportFilePath;
            CancellationToken token = _cancellationTokenSource.Token;
            if (!_cancellationTokenSource.IsCancellationRequested && 
                _pathValidator.ValidatePath(filePath, ref filePath, isPluginMode: false))
            {
                try
                {
                    parameters.ExportFilePath = filePath;
                    parameters.FlipRotateInfo = infoProvider.FlipRotateInfo;
                    parameters.Rating = infoProvider.Rating;

                    ExportImage(imageData, infoProvider, parameters, _cancellationTokenSource.Token, false);
                    result = true;
                }
                catch (OperationCanceledException)
                {
                    
                }
            }
            // Progress advances even for skipped items so the count can reach its total. The throw
            // after it turns a cancellation swallowed above into an exception for the batch loop.
            _reporter.ReportProgress(1);
            token.ThrowIfCancellationRequested();
            return result;
        }

        /// <summary>
        /// Exports the image.
        /// </summary>
        /// <param name="exportImageInfo">The export image information.</param>
        /// <param name="infoProvider">The export information provider.</param>
        /// <param name="parameters">The export parameters.</param>
        private void ExportImage(IExportImageInfo exportImageInfo, IExportInformationProvider infoProvider, ExportParameters parameters,
            CancellationToken token, bool isPluginMode)
        {
            // The callback gets the path before export and ExportFilePath read again after it. If
            // Export throws, OnExportFinished is not called.
            string filePath = null;
            _exportCallback?.OnExportStarted(parameters.ExportFilePath);

            // The information provider is disposed when this block ends, including on failure, so
            // each provider serves one export.
            using (infoProvider)
            {
                _imageExporter.Export(exportImageInfo, parameters, token);
                filePath = parameters.ExportFilePath;

                if (isPluginMode)
                {
                    // For plug-in exports the written file is loaded back into the host through
                    // the plug-in manager.
                    _pluginManager.ImportImage(parameters.ExportFilePath);
                }
            }

            _exportCallback?.OnExportFinished(filePath);
        }

        /// <summary>
        /// Exports the current image for a plug-in host and returns the path written. The target
        /// comes from the Lightroom result mapping or the manager's ResultPath; an external editor
        /// with no ResultPath gets a .tif beside the usual export path. It goes through the public
        /// ExportImage with both plug-in flags set, so ShowProgress must have run first.
        /// </summary>
        public string ExportImagePlugin(IExportImageInfo exportImageInfo, IExportInformationProvider infoProvider, bool useTempFolder = false)
        {
            if (infoProvider == null)
            {
                throw new ArgumentNullException(nameof(infoProvider));
            }

            var parameters = ExportParameters.GetPluginParameters(GetImageSize(infoProvider));
            parameters.FilePathOriginalMiddle = infoProvider.OriginalImagePath;
            string filePath = null;
            if (_pluginHelper.CurrentPlugin == PluginEnum.LightroomPlugin || _pluginHelper.CurrentPlugin == PluginEnum.Lightroom)
            {
                // The lookup is keyed by the original file name only; with no mapping or no match,
                // filePath stays null.
                _pluginManager.ImageResultMappings?.TryGetValue(Path.GetFileName(infoProvider.OriginalImagePath), out filePath);
            }
            else
            {
                filePath = _pluginManager.ResultPath;
            }

            // Whenever ResultPath is empty, this external-editor branch overrides the path picked
            // above.
            if (string.IsNullOrEmpty(_pluginManager.ResultPath) && _pluginHelper.IsExternalEditor)
            {
                filePath = GetFilePath(infoProvider);

                if (_pluginHelper.IsExternalEditor)
                {
                    string extension = Path.GetExtension(filePath);
                    // Example: C:\Out\shot.jpg becomes C:\Out\shot.tif. If that file exists and no
                    // temp folder is used, a numbered name is chosen instead.
                    filePath = filePath.Replace(extension, ".tif");
                    extension = Path.GetExtension(filePath);

                    if (File.Exists(filePath) && !useTempFolder)
                    {
                        filePath = GetNewFilePath(filePath.Replace(extension, ""), extension);
                    }
                }
            }

            if (useTempFolder)
            {
                // Keeps only the file name and places it in the system temp folder. Any existing
                // file there is deleted first, and a failed delete is only logged.
                filePath = Path.Combine(Path.GetTempPath(), Path.GetFileName(filePath));
                if (File.Exists(filePath))
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch(Exception ex)
                    {
                        Log.Warning(ex);
                    }
                }
            }

            parameters.ExportFilePath = filePath;
            // The plug-in file format is derived from the chosen path.
            parameters.FileFormat = ExportParameters.GetPluginFileFormat(filePath);
            parameters.FlipRotateInfo = infoProvider.FlipRotateInfo;

            ExportImage(exportImageInfo, infoProvider, parameters, isPluginMode: true, isExportToPlugin: true);

            return filePath;
        }

        /// <summary>
        /// Shows the progress.
        /// </summary>
        /// <param name="token">The cancellation token.</param>
        /// <param name="itemsCount">The items count.</param>
        public ExportProgressReporter ShowProgress(CancellationTokenSource token, int itemsCount = 1)
        {
            // Every later export call reads this source and the reporter created below.
            _cancellationTokenSource = token;

            var progressInfo =
                new BlockingProgressInfo(TranslatorExtension.Translate("Exporting..."), itemsCount == 1, token);
            progressInfo.SetTotalItems(itemsCount);

            _reporter = new ExportProgressReporter(progressInfo);
            _reporter.SetTotalCount(itemsCount);

            _eventAggregator.GetEvent<Common.Infrastructure.Events.UIEvents.ShowProgress>().Publish(progressInfo);
            // Makes a synchronous round trip to the UI dispatcher after publishing; skipped when
            // no WPF Application exists.
            System.Windows.Application.Current?.Dispatcher.Invoke(() => { });

            return _reporter;
        }

        /// <summary>
        /// Raises an event to hide the progress.
        /// </summary>
        public void RaiseHideProgress()
        {
            _eventAggregator.GetEvent<Common.Infrastructure.Events.UIEvents.HideProgress>().Publish();
        }

        /// <summary>
        /// Appends _N before the extension, counting up from 0 until the name is free; path must
        /// already lack the extension. Example: with photo_0.tif and photo_1.tif present, base
        /// photo and .tif yield photo_2.tif.
        /// </summary>
        private static string GetNewFilePath(string path, string extension)
        {
            int index = 0;
            var pathWithIndex = path + "_" + index+extension;
            while (File.Exists(pathWithIndex))
            {
                pathWithIndex = path + "_" + index+extension;
                index++;
            }

            return pathWithIndex;
        }


        private void RaiseExportFinishedEvents(bool hideProgress, bool raiseEvents = true)
        {
            if (hideProgress)
            {
                RaiseHideProgress();
            }

            if (raiseEvents)
            {
                RaiseExportFinished(ExportResultEnum.Success);
            }
         
            _eventAggregator.GetEvent<ImageExported>().Publish();
        }

        /// <summary>
        /// Raises an event to notify that the export process has finished.
        /// </summary>
        /// <param name="exportResult">The export result.</param>
        public void RaiseExportFinished(ExportResultEnum exportResult)
        {
            _eventAggregator.GetEvent<ExportFinished>().Publish(exportResult);
        }

        /// <summary>
        /// Save export parameters to settings
        /// </summary>
        /// <param name="parameters">Export parameters.</param>
        public void SaveExportParameters(ExportParameters parameters, bool isPlugin)
        {
            // Plug-in exports never persist. Other exports go to the shared settings, and
            // GetFilePath reads them back for the next default folder.
            if (!isPlugin)
                CommonSettings.Instance.SaveExportParameters(parameters);
        }
    }
}
