/*
 * Keeps template preview images in step with the image being edited and drives their generation.
 * The constructor hooks the composer storage's change and cleaning events. When a composer with a
 * new image id arrives, the preview cache is cleared. Crop results and monitor colour profile
 * changes also clear it. Generation requests go to the preview composer creator with a token from
 * one shared CancellationTokenSource: a batch request replaces that source and a single request
 * joins it. So clearing the cache or starting a new batch cancels all work in flight, and
 * PreviewGenerated and CachedCleared let listeners refresh.
 */
using Common.Infrastructure.ImageProcessing;
using Common.PresetsList.Models.PresetPreview.Cache;
using Prism.Events;
using System;
using System.Collections.Concurrent;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.UI.Events;
using Common.UI.Events.SystemEvents;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Models;
using System.Collections.Generic;
using System.Threading;
using Common.ImageProcessing.Primitives;

namespace TalleLin.Core.Templates;

/// <summary>
///     Creates templates images.
/// </summary>
public class TemplateImageCreator : ITemplateImageCreator
{
    private readonly IPresetPreviewManager _presetPreviewCache;
    private readonly IImageComposerStorage _composerStorage;
    private readonly IEventAggregator _eventAggregator;
    private readonly IPresetPreviewComposerCreator _presetPreviewComposerCreator;
    /// <summary>
    /// Id of the image whose previews are cached; OnComposerChanged compares against it so that a
    /// composer change for the same image keeps the cache.
    /// </summary>
    private string _imageId;
    private ICropAdjustment _lastCropDescription;
    /// <summary>
    /// Shared by every pending generation request; it is null when none is pending and is swapped
    /// out in CancelPreviewGenerationIfNeed.
    /// </summary>
    private CancellationTokenSource _tokenSource;
    /// <summary>
    /// Set when the crop and colour profile handlers are attached and cleared when they are
    /// detached, so it both guards against subscribing twice and tells OnComposerCleaning what to
    /// undo.
    /// </summary>
    private SubscriptionToken _subscriptionEventToken;

    /// <summary>
    ///     Initializes a new instance of the <see cref="TemplateImageCreator" /> class.
    /// </summary>
    /// <param name="presetPreviewCache"> Template preview cache.</param>
    /// <param name="composerStorage"> Composer storage.</param>
    /// <param name="eventAggregator"> Event aggregator.</param>
    /// <param name="presetPreviewComposerCreator"> Renders the previews.</param>
    public TemplateImageCreator(
        IPresetPreviewManager presetPreviewCache,
        IImageComposerStorage composerStorage,
        IEventAggregator eventAggregator,
        IPresetPreviewComposerCreator presetPreviewComposerCreator)
    {
        _presetPreviewComposerCreator = presetPreviewComposerCreator;
        _presetPreviewCache = presetPreviewCache;
        _composerStorage = composerStorage;
        _eventAggregator = eventAggregator;
        _composerStorage.ComposerChanged += OnComposerChanged;
        _composerStorage.ComposerCleaning += OnComposerCleaning;
    }

    /// <inheritdoc />
    public event System.Action CachedCleared;

    /// <inheritdoc />
    public event System.Action PreviewGenerated;

    /// <inheritdoc />
    public void GenerateTemplatesPreview(IReadOnlyCollection<INewPresetModel> templateModels)
    {
        // A new batch supersedes the old one, so earlier requests are cancelled even when no
        // composer is available and nothing new starts.
        CancelPreviewGenerationIfNeed();

        if (_composerStorage.CurrentImageComposer is null)
        {
            return;
        }

        var tokenSource = new CancellationTokenSource();
        _tokenSource = tokenSource;
        RaiseGenerateTemplatesPreview(templateModels, tokenSource.Token);
    }

    /// <inheritdoc />
    public void GenerateTemplatePreview(INewPresetModel templateModel)
    {
        if (_composerStorage.CurrentImageComposer is null)
        {
            return;
        }

        // A single request reuses the current source, so it is cancelled together with any batch
        // running now; a new source is created only if none is pending.
        _tokenSource ??= new CancellationTokenSource();
        RaiseGenerateTemplatesPreview(new List<INewPresetModel> { templateModel }, _tokenSource.Token);
    }

    /// <inheritdoc />
    public void CancelPreviewGenerationIfNeed()
    {
        try
        {
            var tokenSource = _tokenSource;
            // The field is cleared before cancelling so that later requests get a fresh source
            // rather than one that is already cancelled or disposed.
            _tokenSource = null;

            if (tokenSource is null || !tokenSource.Token.CanBeCanceled)
            {
                return;
            }

            tokenSource.Cancel();
            tokenSource.Dispose();
        }
        catch (ObjectDisposedException)
        {
        }
    }

    /// <inheritdoc />
    public void ClearCache()
    {
        CancelPreviewGenerationIfNeed();
        _presetPreviewCache.ClearCache();
        CachedCleared?.Invoke();
    }

    private void OnComposerChanged(IImageComposer e)
    {
        if (_composerStorage.CurrentImageComposer is { } composer)
        {
            // Subscribing only once keeps repeated composer changes from adding duplicate
            // handlers, which would clear the cache several times per event.
            if (_subscriptionEventToken is null)
            {
                composer.CropResultReceived += OnCropChanged;
                _subscriptionEventToken = _eventAggregator.GetEvent<MonitorColorProfileChanged>().Subscribe(OnMonitorColorProfileChanged);
            }

            var imageId = composer.ImageGuid;

            // Example: switching composers on the same image leaves the ids equal and keeps the
            // previews, while a different image id clears them.
            if (imageId != _imageId)
            {
                _lastCropDescription = composer.GetFinalCropDescription();
                _imageId = imageId;
                ClearCache();
            }
        }
    }

    private void RaiseGenerateTemplatesPreview(IReadOnlyCollection<INewPresetModel> templateModels, CancellationToken token)
    {
        _presetPreviewComposerCreator.GeneratePreviews(templateModels, () => PreviewGenerated?.Invoke(), token);
    }

    private void OnComposerCleaning(IImageComposer composer)
    {
        if (_subscriptionEventToken is { })
        {
            composer.CropResultReceived -= OnCropChanged;
            _eventAggregator.GetEvent<MonitorColorProfileChanged>().Unsubscribe(_subscriptionEventToken);
            _subscriptionEventToken = null;
        }
    }

    private void OnCropChanged()
    {
        ClearCache();
        _lastCropDescription = _composerStorage.CurrentImageComposer?.GetFinalCropDescription();
    }

    private void OnMonitorColorProfileChanged(MonitorColorProfileChangedEventArgs args) => ClearCache();
}
