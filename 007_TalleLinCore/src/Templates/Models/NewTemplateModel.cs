/*
 * Wraps one preset item as a template that can be selected, renamed and deleted, and connects it
 * to the preview pipeline and the shared reporter. Selecting applies the preset and starts a
 * background preview. Preview results come back through the dispatcher and set the item's
 * preview-ready flag. At construction the model subscribes to asset-lock and cache-cleared
 * notifications, turning them into its own event or into a preview reset. After Dispose the item
 * reference is null, so members that use it must not be called again.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Helpers;
using Common.Files.FileSystem;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Images;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Primitives;
using Common.PresetsList.Models;
using Common.PresetsList.Models.Interfaces;
using Common.Web.Interfaces;
using TalleLin.Core.Templates.Dialogs;
using TalleLin.Core.Templates.Factories;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Translator;

namespace TalleLin.Core.Templates.Models;

internal class NewTemplateModel : INewPresetModel
{
    /// <summary>
    /// This amount is used for resets and for any settings built without an explicit amount.
    /// </summary>
    private const int DefaultAmount = 1;

    /// <summary>
    /// Nullable because Dispose clears it; members dereference it with ! and so require the model
    /// to still be live.
    /// </summary>
    private INewPresetItemModel? _presetItemModel;
    private readonly ITemplateReporter _templateReporter;
    private readonly ITemplateTranslator _templateTranslator;
    private readonly IExtensionsManager _extensionsManager;
    private readonly IDirectoryInfo _directory;
    private readonly IPresetDialog _templateDialog;
    private readonly IDispatcher _dispatcher;
    private readonly IPresetsHandler _presetsHandler;
    private readonly PresetApplier _presetApplier;
    private readonly IPresetPreviewComposerCreator _presetPreviewComposerCreater;
    private bool _disposed;
    private readonly IRightPanelNavigationModel _rightPanelNavigationModel;

    public event Action<bool>? IsFavoriteChanged;

    public event Action<bool>? Edited;

    public event Action<string>? NameChanged;

    public event Action<float>? AmountChanged;

    public event Action? Renamed;

    public event Action? UpdateTemplates;

    public event Action<PresetSettings, bool>? PreviewExistsChanged;

    public event Action? PresetRendered;

    public PresetType PresetType { get; }

    public int Order { get; }

    public string Name { get; private set; }

    public string AnalyticsName { get; private set; }
    public DateTime CreationDate { get; }
    public LazyImageControl? LazyImage { get; private set; }
    public IReadOnlyCollection<string> Tags { get; }

    public bool IsFavorite => _presetItemModel!.IsFavorite;

    public void SetFavorite(bool isFavorite)
    {
        // UpdateFavorite runs only on a real change and takes the value by ref, so the value
        // raised below is whatever it leaves there. Both events fire even when nothing changed.
        if (IsFavorite != isFavorite)
            _presetItemModel!.UpdateFavorite(ref isFavorite);

        IsFavoriteChanged?.Invoke(isFavorite);
        _templateReporter.RaiseIsFavoriteChanged(this);
    }

    string INewPresetModel.Guid => _presetItemModel!.Uuid.ToUpperInvariant();

    IDirectoryInfo INewPresetModel.Directory => _directory;

    public bool GetIs(PresetType templateType)
    {
        return PresetType == templateType;
    }

    public Task<bool> GetIsChangedAsync()
    {
        return _presetItemModel!.GetIsChangedAsync();
    }

    public NewTemplateModel(INewPresetItemModel presetItemModel, LazyImageControl image,
        ITemplateReporter templateReporter, PresetApplier presetApplier, IPresetsHandler presetsHandler,
        IDirectoryInfo directory, IPresetDialog templateDialog, int order, PresetType templateType,
        IRightPanelNavigationModel rightPanelNavigationModel, ITemplateTranslator templateTranslator,
        IExtensionsManager extensionsManager, IDispatcher dispatcher, ITemplateImageCreator templateImageCreator, IPresetPreviewComposerCreator presetPreviewComposerCreater)
    {
        _presetItemModel = presetItemModel;
        Tags = Enumerable.Empty<string>().ToList();
        _templateReporter = templateReporter;
        _templateTranslator = templateTranslator;
        _extensionsManager = extensionsManager;
        _rightPanelNavigationModel = rightPanelNavigationModel;
        _presetPreviewComposerCreater = presetPreviewComposerCreater;
        _dispatcher = dispatcher;
        _directory = directory;
        _presetsHandler = presetsHandler;
        _presetApplier = presetApplier;

        // This needs _presetItemModel, _directory and _templateTranslator already set, which is
        // why it comes after their assignments.
        UpdateName();
        LazyImage = image;
        CreationDate = directory.CreationTimeUtc;
        Order = order;
        _templateDialog = templateDialog;
        PresetType = templateType;

        // Asset-lock updates become UpdateTemplates, and cache clears mark the preview as not
        // ready.
        extensionsManager.UpdateAssetsLocks += OnUpdateAssetsLocks;
        templateImageCreator.CachedCleared += OnCacheCleared;
    }

    public void Select(float amount)
    {
        _templateReporter.RaiseSelectionChanged(this);


        try
        {
            // Each call adds one more handler and only Deselect removes one, so Select and
            // Deselect must be paired, or PresetRendered fires once for every extra subscription.
            _presetApplier.PresetRendered += OnPresetRendered;
            _presetItemModel!.ApplyTemplate(amount);

            // The preview is built with the default amount of 1, not the selected amount, and has
            // no finish callback and no cancellation.
            GeneratePreview(GetPresetSettings(), null, CancellationToken.None);
        }
        catch (OperationCanceledException)
        {
        }
    }

    public void Deselect()
    {
        _presetApplier.PresetRendered -= OnPresetRendered;
    }

    public void Edit()
    {
    }

    public bool IsEditing()
    {
        return true;
    }

    public void DeleteWithDialog()
    {
        // TryDelete runs only if the user confirmed, and the error dialog appears only when that
        // deletion returned false.
        if (_templateDialog.DeleteDialog(Name) && !TryDelete())
            _templateDialog.SomethingWentWrongDialog();
    }

    public void ShowInExplorer()
    {
        CommonHelper.ShowInExplorer(_directory.FullName);
    }

    public void GoToShop()
    {
        _extensionsManager.GoToShop();
    }

    private void OnUpdateAssetsLocks()
    {
        UpdateTemplates?.Invoke();
    }

    public void ExitLookPreviewMode()
    {
    }

    public void EnterPreviewMode()
    {
    }

    /// <summary>
    /// This only reports the amount to listeners; unlike UpdateAmount, it does not apply it.
    /// </summary>
    public void SetAmountFromState(float amount)
    {
        AmountChanged?.Invoke(amount);
    }

    public void SetIsPreviewReady(PresetSettings presetSettings, bool isPreviewReady)
    {
        if (_presetItemModel != null)
        {
            _presetItemModel.IsPreviewReady = isPreviewReady;

            // Settings are read only when the preview is ready, so a caller passing false may pass
            // any settings.
            if (isPreviewReady)
                _presetItemModel.UpdatePreview(presetSettings);
        }
    }

    public void ResetAmount()
    {
        UpdateAmount(DefaultAmount);
    }

    public PresetSettings GetPresetSettings(float amount = DefaultAmount)
    {
        return new PresetSettings(_presetItemModel!.Path, _presetItemModel.DirectoryName, amount);
    }

    public void GeneratePreview(IPresetPreviewGenerator presetPreviewGenerator, CancellationToken cancellationToken)
    {
        var presetSettings = GetPresetSettings();
        // Generation runs synchronously on the calling thread; afterwards the ready flag is set
        // through the dispatcher only if no cancellation has been requested by then.
        _presetItemModel!.GeneratePreview(presetPreviewGenerator, presetSettings, cancellationToken);

        _dispatcher.Invoke(() =>
        {
            if (!cancellationToken.IsCancellationRequested)
                RaisePreviewGenerated(presetSettings, true);
        });
    }

    public bool TryDelete()
    {
        // A missing folder returns false, with no event and no Dispose.
        if (_directory.Exists)
        {
            try
            {
                // Unfavouriting first lets favourite listeners see the change while the model is
                // still usable.
                if (IsFavorite)
                    SetFavorite(false);

                _directory.Delete(true);
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                // On failure the model stays live and no deletion event is raised.
                return false;
            }

            // Listeners are notified before Dispose, so the model they receive still has its item
            // set.
            _templateReporter.RaiseDeleted(this);
            Dispose();
            return true;
        }

        return false;
    }

    public void UpdateName(string name)
    {
        // The rename uses settings built before the item is renamed, so it refers to the preset as
        // it was.
        _presetsHandler.RenamePreset(GetPresetSettings(), name);
        _presetItemModel!.UpdateName(name);
        // Name takes the new text untranslated, while AnalyticsName is read back from the item
        // after its update.
        Name = name;
        Renamed?.Invoke();
        AnalyticsName = _presetItemModel.Name;
    }

    private void UpdateName()
    {
        AnalyticsName = _presetItemModel!.Name;
        // Analytics keeps the raw item name; only the display Name is translated, using the
        // folder's localizations subfolder.
        var localizationDirectory = _directory.FullName + "\\localizations";
        Name = _templateTranslator.Translate(_presetItemModel.Name,
            localizationDirectory);
    }

    void INewPresetModel.SetImage(LazyImageControl lazyImage)
    {
        LazyImage = lazyImage;
    }

    async Task INewPresetModel.UpdateIsChangedAsync()
    {
        var isEdited = await GetIsChangedAsync().FreeContext();
        Edited?.Invoke(isEdited);
    }

    public void UpdateAmount(float amount)
    {
        _presetItemModel!.ApplyTemplate(amount);
    }

    public void UpdatePreviewAmount(float amount, CancellationToken cancellationToken)
    {
        _presetItemModel!.ShowPreview();
        var presetSettings = GetPresetSettings(amount);

        // Unlike Select, this passes a finish callback that the composer can call to mark the
        // preview ready.
        GeneratePreview(presetSettings, () => RaisePreviewGenerated(presetSettings, true), cancellationToken);
    }

    private void GeneratePreview(PresetSettings presetSettings, Action? finishCommand,
        CancellationToken cancellationToken)
    {
        // The task is not awaited, so callers return before the preview exists, and a token
        // cancelled before the task starts stops the work from running at all.
        Task.Run(() =>
        {
            _presetPreviewComposerCreater.GeneratePreview(_presetItemModel!, presetSettings, finishCommand,
                cancellationToken);
        }, cancellationToken);
    }

    public void SendAnalytics(AnalyticsEventsEnum eventType, string presetName)
    {
        _presetItemModel!.SendAnalytics(eventType, presetName);
    }

    private void RaisePreviewGenerated(PresetSettings presetSettings, bool previewExists)
    {
        _dispatcher.Invoke(() => { SetIsPreviewReady(presetSettings, previewExists); });
    }

    private void OnCacheCleared()
    {
        // The default settings are never read, because the flag is false; see SetIsPreviewReady.
        RaisePreviewGenerated(default!, false);
    }

    private void OnPresetRendered()
    {
        PresetRendered?.Invoke();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Managed cleanup runs only from Dispose(); the finalizer path just marks the model as
    /// disposed. A second call returns at once.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (_disposed) return;
        if (disposing)
        {
            _presetItemModel!.Dispose();
            _presetItemModel = null!;
            LazyImage = null!;
        }

        _disposed = true;
    }

    ~NewTemplateModel()
    {
        Dispose(false);
    }
}
