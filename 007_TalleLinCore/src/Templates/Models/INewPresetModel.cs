/*
 * One preset as the UI uses it. It joins the disposable, suggested, favorite and sorted contracts,
 * so implementers also supply Tags, the favorite flag, Order, Name and CreationDate. It covers
 * selection with an amount, preview modes, editing, renaming, deletion and preview generation, and
 * reports changes through events.
 */
using System.IO.Abstractions;
using System.Threading.Tasks;
using Common.ImageProcessing.Base.Edits;
using Common.Infrastructure.Images;
using PresetSettings = Common.ImageProcessing.Primitives.PresetSettings;
using System;
using System.Threading;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Logics.Special;

namespace TalleLin.Core.Templates.Models;

public interface INewPresetModel : IDisposable, ISuggestedItem, IFavoriteItem, ISortedItem
{
    event Action Renamed;
    event Action UpdateTemplates;
    event Action PresetRendered;
    
    event Action<PresetSettings, bool> PreviewExistsChanged;
    LazyImageControl LazyImage { get; }
    bool IsEditing();
    void Select(float amount);
    void Deselect();
    void ExitLookPreviewMode();
    void EnterPreviewMode();
    void ResetAmount();

    event Action<float> AmountChanged;

    string Guid { get; }

    PresetType PresetType { get; }

    Task<bool> GetIsChangedAsync();
    
    /// <summary>
    /// Directory, SetImage and UpdateIsChangedAsync are internal and usable only inside this
    /// assembly.
    /// </summary>
    internal IDirectoryInfo Directory { get; }

    bool TryDelete();

    void Edit();

    internal void SetImage(LazyImageControl lazyImage);

    internal Task UpdateIsChangedAsync();

    event Action<bool> Edited;

    bool GetIs(PresetType presetType);

    void DeleteWithDialog();

    void ShowInExplorer();

    /// <summary>
    /// amount defaults to 1 when omitted.
    /// </summary>
    PresetSettings GetPresetSettings(float amount = 1);

    void UpdateName(string name);

    event Action<string> NameChanged;

    void SetAmountFromState(float amount);

    string AnalyticsName { get; }

    void GoToShop();

    void GeneratePreview(IPresetPreviewGenerator presetPreviewGenerator, CancellationToken cancellationToken);

    void UpdateAmount(float amount);

    /// <summary>
    /// Takes a CancellationToken, like GeneratePreview, so the caller can stop the update.
    /// </summary>
    void UpdatePreviewAmount(float amount, CancellationToken cancellationToken);

    void SetIsPreviewReady(PresetSettings presetSettings, bool value);
    void SendAnalytics(AnalyticsEventsEnum eventType, string presetName);
}
