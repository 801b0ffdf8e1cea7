/*
 * Opens and runs the export flow for DAM images. Show builds a fresh ExportDialogViewModel from
 * the injected services and shows it in a modal window owned by the main window.
 * ExportWithParameters builds the same view model without a window, applies any given format,
 * quality, bit depth and folder, and executes its export command directly. Plugin exports share
 * one ExportDialogModel held in a field: StartExportForPlugin creates it and shows progress,
 * ExportImagePlugin writes through it, and FinishExportForPlugin hides progress and reports
 * success, so calls must come in that order. Composer exports raise the started notification and
 * then wait on the current composer's state update.
 */
using Common.Infrastructure.DataModels.Export.Enums;
using System.Windows;
using Common.Infrastructure.ImageProcessing;
using Common.Core.Interfaces;
using Common.Files.Export;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Plugin;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Storages;
using FenteNo.UI.ViewModels;
using FenteNo.UI.Views.Dialogs;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;

namespace FenteNo.UI.Models;

public class ExportDialog : IExportDialog
{
    #region Private members

    private readonly IPluginManager _pluginManager;
    private readonly IPluginHelper _pluginHelper;
    private readonly IPathValidator _pathValidator;
    private readonly IApplicationInfo _applicationInfo;
    private readonly IImageComposerStorage _composerStorage;
    private readonly IImageComposerCreator _composerCreator;
    private readonly DAMStorage _damStorage;
    private readonly IExportNotificator _exportNotificator;
    private readonly IImageWriterWrapper _imageWriter;

    /// <summary>
    /// Only StartExportForPlugin sets this field. Until then it is null, so ExportImagePlugin
    /// returns null and FinishExportForPlugin does nothing.
    /// </summary>
    private ExportDialogModel _exportDialogModel;

    #endregion

    #region Constructor

    public ExportDialog(IPluginManager pluginManager, IPluginHelper pluginHelper, IPathValidator pathValidator, IApplicationInfo applicationInfo, IImageComposerStorage imageComposerStorage, IImageComposerCreator composerCreator, DAMStorage damStorage, IImageWriterWrapper imageWriter, IExportNotificator exportNotificator)
    {
        _pluginManager = pluginManager;
        _pluginHelper = pluginHelper;
        _pathValidator = pathValidator;
        _applicationInfo = applicationInfo;
        _composerStorage = imageComposerStorage;
        _composerCreator = composerCreator;
        _damStorage = damStorage;
        _imageWriter = imageWriter;
        _exportNotificator = exportNotificator;
    }

    #endregion

    #region Public methods

    public void Show(IEnumerable<IExportInformationProvider> infoProviders, IEnumerable<IDAMImageModel> images, ExportParametersType exportParametersType, Common.Core.Interfaces.IExportCallback exportEvents = null)
    {
        var view = new ExportDialogView();
        var viewModel = new ExportDialogViewModel(_pluginManager, _pluginHelper, infoProviders, images, _pathValidator, _applicationInfo, _composerStorage, _composerCreator, _damStorage, _imageWriter, exportParametersType, exportEvents);
        view.DataContext = viewModel;
        view.Owner = Application.Current.MainWindow;
        // ShowDialog blocks until the window closes, so Show returns only after the user is done
        // with the dialog.
        view.ShowDialog();
    }

    public void ExportWithParameters(IEnumerable<IExportInformationProvider> infoProviders, IEnumerable<IDAMImageModel> images, ExportParametersType exportParametersType, Common.Core.Interfaces.IExportCallback exportEvents = null, FileFormats? format = null, int quality = 0, int bitDepth = 8, string folder = null)
    {
        var viewModel = new ExportDialogViewModel(_pluginManager, _pluginHelper, infoProviders, images, _pathValidator, _applicationInfo, _composerStorage, _composerCreator, _damStorage, _imageWriter, exportParametersType, exportEvents);
        // A null format keeps the view model's current selection.
        if (format != null)
        {
            viewModel.Parameters.SelectedFormat = format.Value;
        }

        // A quality of 0 keeps the previous export's.
        if (quality > 0)
        {
            viewModel.Parameters.Quality = quality;
        }

        // Unlike the other options, bit depth is assigned unconditionally. Omitting it therefore
        // applies 8 instead of keeping an earlier value.
        viewModel.Parameters.ExportParameters.BitDepth = bitDepth;
        if (folder != null)
        {
            viewModel.Parameters.FileLocationPath = folder;
        }

        // ExportImageToPath and a given folder skip the folder prompt; otherwise the export runs
        // only if the user picks a directory.
        if (exportParametersType == ExportParametersType.ExportImageToPath || folder != null || viewModel.SelectDirectoryName())
        {
            viewModel?.ExportCommand?.Execute(null);
        }
    }

    public void StartExportForPlugin()
    {
        // Each call replaces the model in the field, so later ExportImagePlugin and Finish calls
        // act on the newest one. Its progress gets a new CancellationTokenSource.
        _exportDialogModel = new ExportDialogModel(_pluginManager, _pluginHelper, _pathValidator, _applicationInfo, _imageWriter, default);
        _exportDialogModel.ShowProgress(new CancellationTokenSource(), 1);
    }

    public void FinishExportForPlugin()
    {
        _exportDialogModel?.RaiseHideProgress();
        _exportDialogModel?.RaiseExportFinished(ExportResultEnum.Success);
    }

    public string ExportImagePlugin(IExportImageInfo exportImageInfo, IExportInformationProvider infoProvider, bool useTempFolder = false)
    {
        return _exportDialogModel?.ExportImagePlugin(exportImageInfo, infoProvider, false);
    }

    public void ExportToExtraPlugin(IExportInformationProvider infoProvider)
    {
        // Extra-plugin exports build their own model on every call instead of using the shared
        // field.
        var exportModel = new ExtraPluginModel(infoProvider, _pluginManager, _pluginHelper, _pathValidator, _applicationInfo, _imageWriter);
        exportModel.ExportToExtraPlugin();
    }

    public Task StartExportComposerAsync()
    {
        _exportNotificator.RaiseExportStarted();
        // The started notification is raised first. If no composer is current, the method then
        // returns null instead of a Task.
        return _composerStorage.CurrentImageComposer?.WaitUpdateStateAsync();
    }

    #endregion
}
