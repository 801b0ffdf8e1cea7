/*
 * Prints the first of the gallery's multiselected images by exporting it through an image
 * composer. PrintImages raises export-started and shows a blocking progress indicator. It then
 * reuses the stored composer if that composer is for the same image, or creates a new one. Next it
 * subscribes to ExportRequested and asks for export data at the image's full size.
 * OnExportRequested hides the progress indicator and, unless cancelled, prints the exported bitmap
 * on the UI thread. It then unsubscribes and disposes the composer if storage does not own it. The
 * token source and composer fields carry state from PrintImages to the handler.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.Core.Interfaces;
using Prism.Events;

using Common.ImageProcessing.Primitives;
using ImageProcessing;

using FenteNo.DAM.Core.Containers;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Printing;

namespace FenteNo.DAM.Dialogs.Printing;

public class PrintModel : IPrintModel
{
    private readonly DAMContainer _container;
    private readonly IEventAggregator _eventAggregator;

    private readonly IImageComposerStorage _composerStorage;
    private readonly IImageComposerCreator _composerCreator;
    private readonly IExportNotificator _exportNotificator;
    
    private CancellationTokenSource _cancellationTokenSource;
    private IImageComposer _currentComposer;
    
    public PrintModel(DAMContainer container, IImageComposerStorage composerStorage, IImageComposerCreator composerCreator, IExportNotificator exportNotificator)
    {
        _container = container.OrThrowIfNull(nameof(container));
        _eventAggregator = EventContainer.EventInstance.EventAggregator;
        _composerStorage = composerStorage;
        _composerCreator = composerCreator;
        _exportNotificator = exportNotificator;
    }

    public void Print()
    {
        PrintImages();
    }

    private void PrintImages()
    {
        var imagesForExport = _container.GalleryManager.GetMultiselectedImageModels();
        
        // With an empty selection nothing is raised, shown or printed.
        if (imagesForExport.Any())
        {
            _exportNotificator.RaiseExportStarted();
            
            RaiseShowProgress("Exporting image...".Translate(), new CancellationTokenSource());

            // Only the first selected image is printed, even when several are selected.
            var currentModel = imagesForExport.First();

            _currentComposer = _composerStorage.CurrentImageComposer;
            
            // A null stored composer or one bound to another image both lead to creating a new
            // composer.
            if (_currentComposer?.ImageGuid != currentModel.Guid)
            {
                _currentComposer = _composerCreator.CreateComposerForGalleryImage(currentModel);
            }
            else
            {
                // This blocks the calling thread until the shared composer finishes updating, so
                // the export uses its settled state.
                _currentComposer?.WaitUpdateStateAsync().Wait();
            }
            
            // The export uses the model's own pixel width and height, not a scaled preview size.
            var exportSize = new IntSize(currentModel.Width, currentModel.Height);

            // The handler is attached before the export starts, so an ExportRequested raised
            // during the call is not missed.
            _currentComposer.ExportRequested += OnExportRequested;
            _currentComposer.GenerateDataForExport(exportSize, false);
        }
    }

    private void OnExportRequested(IExportImageInfo exportImageInfo)
    {
        RaiseHideProgress();
        
        // The token checked here is the one handed to the progress info in RaiseShowProgress, so
        // it is cancelled only through that progress display.
        if (!_cancellationTokenSource.IsCancellationRequested)
        {
            Application.Current?.Dispatcher.Invoke(() =>
            {
                // If any cast in the chain yields null, Print gets a null image: the dialog still
                // appears, GeneratePageContent returns null for it, and nothing is printed.
                PrintHelper.Print(((exportImageInfo as ExportImageInfo)?.GetExportedImage() as CreatedImageInfo)?.Bitmap as ImageSource);
            });
        }
              
        if (_currentComposer != null)
        {
            _currentComposer.ExportRequested -= OnExportRequested;
            // Cleanup runs without being awaited, so the handler returns right away.
            CleanComposer(_currentComposer).DontAwait();
            _currentComposer = null;
        }
    }

    private void RaiseShowProgress(string message, CancellationTokenSource token)
    {
        _cancellationTokenSource = token;

        var progress = new BlockingProgressInfo(message, false, token);
        _eventAggregator.GetEvent<ShowProgress>().Publish(progress);
        
        // This invokes an empty action on the UI dispatcher; from another thread, the call waits
        // until the dispatcher processes it.
        Application.Current?.Dispatcher.Invoke(() => { });
    }

    private void RaiseHideProgress()
    {
        _eventAggregator.GetEvent<HideProgress>().Publish();
    }
    
    private async Task CleanComposer(IImageComposer composer)
    {
        // A composer that is still the storage's current one is shared, so it is left running.
        if (composer != _composerStorage.CurrentImageComposer)
        {
            // Yielding first makes the cleanup run after the caller has continued, not inside the
            // event handler's call.
            await Task.Yield();
                    
            composer.CleanComposer();
            composer.ShutDown();
            composer.Dispose();
        }
    }
}
