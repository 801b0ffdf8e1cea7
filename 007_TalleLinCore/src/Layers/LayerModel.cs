/*
 * Wraps one engine layer and exposes it as a layer model. Most calls forward to the wrapped layer
 * through null-conditional access, so they do nothing once Dispose has cleared it. The class keeps
 * some state of its own: the enabled flag, name, mask flag, binding flag, erase-in-progress flags
 * and a lazily built array of edit models. Methods that change edits drop that array so the next
 * GetEdits rebuilds it. Events from the layer are turned into this model's events, which carry the
 * layer Id, and tool and edit statuses are passed on to the processing status reporter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Base.Parameters;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.ImageProcessing.Layers.Edits;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Logics.Loggers;
using ImageProcessing;

namespace TalleLin.Core.Layers;

/// <summary>Модель слоя.</summary>
public class LayerModel : ILayerModel, IDisposable
{
    #region Поля

    /// <summary>
    /// Receives every tool and edit status change that the layer reports, passed on unchanged by
    /// the two status handlers.
    /// </summary>
    private IProcessingStatusReporter _processingStatusReporter;

    /// <summary>
    /// The wrapped engine layer, set by the constructors and set to null by Dispose; Id and most
    /// other members read through it.
    /// </summary>
    private ILayer _layer;
    /// <summary>
    /// Created by each constructor, but it only writes one end entry, from WritePerformanceLog.
    /// </summary>
    private IPerformanceLogger _logger;

    // Кэш массива эффектов слоя
    private IEditModel[] _editsCache;

    /// <summary>
    /// Set only by the constructor that takes a masking type, to that type's description; it
    /// becomes part of the log text "Mask ...".
    /// </summary>
    private string _layerLogAction;
    /// <summary>
    /// True only after the masking-type constructor runs, and cleared on the first preview change,
    /// so the mask timing entry is written at most once per model.
    /// </summary>
    private bool _isNeedWriteLog;

    #endregion
    #region Свойства

    /// <summary>Слой активирован.</summary>
    public bool IsEnabled { get; private set; }

    /// <summary> Идентификатор. </summary>
    public string Id => _layer?.Id;

    /// <summary> Путь. </summary>
    public string Path { get; }

    /// <summary> Имя. </summary>
    public string Name { get; private set; }

    /// <summary> Превью. </summary>
    public BitmapSource Preview { get; private set; }

    /// <summary> Есть ли маска. </summary>
    public bool HasMask { get; private set; }

    /// <summary> Является ли слой базовым</summary>
    public bool IsBaseLayer { get; private set; }
    /// <summary>
    /// True while an effect is applied, and while a parameter render is started or processing.
    /// It is recomputed on every tool status change.
    /// </summary>
    public bool EffectRenderInProgress { get; private set; }

    /// <summary> Идет ли сейчас затирка на слое. </summary>
    public bool IsErasing { get; private set; }

    /// <summary> Идет ли сейчас затирка пыли на слое. </summary>
    public bool IsDustRemoving { get; private set; }

    /// <summary> Идет ли сейчас затирка проводов на слое. </summary>
    public bool IsWiresRemoving { get; private set; }

    /// <inheritdoc/>
    public bool IsLayerRaw => GetIsLayerRaw();

    /// <inheritdoc/>
    public LayerInfo LayerInfo => new(LayerTypeEnum.None);

    /// <inheritdoc/>
    public bool IsMonochrome => _layer?.IsMonochrome ?? false;

    /// <inheritdoc/>
    public bool IsBinded { get; private set; }

    /// <inheritdoc/>
    public PersonGroupType? PersonGroupType { get; private set; }

    /// <summary>
    /// True when a person group type was given at construction; it gates PeopleLayerUpdated in the
    /// effect-parameter, reset and restore methods.
    /// </summary>
    public bool IsPeopleLayer => PersonGroupType != null;

    /// <summary>
    /// The second constructor sets this to true only when no person group type is given; the
    /// extended-info constructor sets it to false, and ResetIsNewLayer clears it.
    /// </summary>
    public bool IsNewLayer { get; set; }

    #endregion
    #region События

    public event Action EditCollectionChanged;
    public event Action EditRemoved;
    public event Action EditReseted;
    public event Action Removed;
    public event Action Reset;
    /// <summary>
    /// Raised only by RestoreAdjustmentLayerState, with the layer's id.
    /// </summary>
    public event Action<string> LayerUpdated;
    public event Action<string> PeopleLayerUpdated;
    /// <summary>
    /// Carries null after a flip or auto scale, where no matrix is computed here, and a concrete
    /// matrix from RestoreLayerProperties or RaiseTransformChanged.
    /// </summary>
    public event Action<Matrix?> TransformChanged;
    public event Action EditResurrect;
    public event Action PreviewChanged;
    /// <summary>
    /// Raised with this layer's Id each time a tool status update leaves EffectRenderInProgress
    /// false.
    /// </summary>
    public event Action<string> ParamRenderFinished;
    /// <summary>
    /// The three erase events pass on the layer's inpaint status together with this layer's Id,
    /// after the matching in-progress flag has been cleared.
    /// </summary>
    public event Action<ImageInpaintStatuses, string> EraseWiresRequested;
    public event Action<ImageInpaintStatuses, string> EraseDustRequested;
    public event Action<ImageInpaintStatuses, string> EraseMaskedRequested;
    public event Action<bool> HasMaskChanged;

    #endregion

    /// <summary>Конструктор <see cref="LayerModel"/>.</summary>
    /// <param name="layer">Интерфейс слоя.</param>
    /// <param name="name">Имя.</param>
    /// <param name="maskingType">Тип обработки маски.</param>
    /// <param name="processingStatusReporter">Интерфейс отчета об обработке.</param>
    /// <param name="personGroupType">Тип слоя лица.</param>
    public LayerModel(
        ILayer layer,
        string name,
        IProcessingStatusReporter processingStatusReporter,
        LayerMaskingType maskingType,
        PersonGroupType? personGroupType = default
            ) : this(layer, name, processingStatusReporter, personGroupType)
    {
        // The main constructor runs first, so subscriptions, name and IsNewLayer are already set;
        // these lines then turn on the one-time log and set the mask flag, which is false for
        // LayerMaskingType.None and true for any other type.
        _isNeedWriteLog = true;
        _layerLogAction = maskingType.GetDescription();
        HasMask = maskingType != LayerMaskingType.None;
    }

    /// <summary>Конструктор <see cref="LayerModel"/>.</summary>
    /// <param name="layer">Интерфейс слоя.</param>
    /// <param name="name">Имя.</param>
    /// <param name="processingStatusReporter">Интерфейс отчета об обработке.</param>
    /// <param name="personGroupType">Тип слоя лица.</param>
    public LayerModel(
        ILayer layer,
        string name,
        IProcessingStatusReporter processingStatusReporter,
        PersonGroupType? personGroupType = default
        )
    {
        // The layer must not be null here: the subscriptions and the GetIsBinded call below
        // dereference it directly.
        _layer = layer;
        _processingStatusReporter = processingStatusReporter;
        _logger = LoggersFactory.CreatePerformanceLogger();

        // Each handler translates a layer callback into this model's state or events; the
        // subscriptions stay in place for the model's lifetime, since Dispose only clears the
        // field.
        _layer.ToolProcessingStatusChanged += OnToolProcessingStatusChanged;
        _layer.SetEditStatusChanged += OnSetEditStatusChanged;
        _layer.EraseWiresRequested += OnEraseWiresRequested;
        _layer.EraseDustRequested += OnEraseDustRequested;
        _layer.EraseMaskedRequested += OnEraseMaskedRequested;
        _layer.PreviewChanged += OnPreviewChanged;

        PersonGroupType = personGroupType;
        IsEnabled = true;
        // The binding state is read from the layer once here; UpdateIsBinded reads it again later.
        IsBinded = _layer.GetIsBinded();
        Name = name;

        // A layer created with a person group type is never marked as new; any other layer created
        // this way is.
        IsNewLayer = personGroupType == null;
    }

    /// <summary>Конструктор <see cref="LayerModel"/>.</summary>
    /// <param name="extendedLayerInfo">Расширенная информация о слое.</param>
    /// <param name="processingStatusReporter">Интерфейс отчета об обработке.</param>
    public LayerModel(
        ExtendedLayerInfo extendedLayerInfo,
        IProcessingStatusReporter processingStatusReporter
        )
    {
        // Same subscriptions as the constructor above, but the state comes from the stored layer
        // info. No person group type is set, so IsPeopleLayer is false, and the mask log stays
        // off.
        _layer = extendedLayerInfo.Layer;
        _processingStatusReporter = processingStatusReporter;
        _logger = LoggersFactory.CreatePerformanceLogger();

        _layer.ToolProcessingStatusChanged += OnToolProcessingStatusChanged;
        _layer.SetEditStatusChanged += OnSetEditStatusChanged;
        _layer.EraseWiresRequested += OnEraseWiresRequested;
        _layer.EraseDustRequested += OnEraseDustRequested;
        _layer.EraseMaskedRequested += OnEraseMaskedRequested;
        _layer.PreviewChanged += OnPreviewChanged;

        IsEnabled = extendedLayerInfo.IsEnable;
        Path = extendedLayerInfo.ImagePath;
        HasMask = extendedLayerInfo.HasMask;
        Name = extendedLayerInfo.Name;
        IsBaseLayer = extendedLayerInfo.IsBaseLayer;

        // Layers rebuilt from stored info are never treated as new.
        IsNewLayer = false;
    }
    #region API

    /// <inheritdoc/>
    public IEditModel[] GetEdits()
    {
        try
        {
            // The cache is filled only while it is null. If the layer is gone or returns no edits,
            // it stays null, this call returns null, and the next call tries again.
            _editsCache ??= _layer
            ?.GetEdits()
            ?.Select(x => (IEditModel)new EditModel(x))
            ?.ToArray();
        }
        catch (Exception ex)
        {
            Log.Error("Error while getting edits from layer", ex);

            // After a failure an empty array is cached, so later calls return it without asking
            // the layer again until something clears the cache.
            _editsCache = new List<IEditModel>().ToArray();
        }

        return _editsCache;
    }

    /// <inheritdoc/>
    public IEditModel CreateEdit(ToolDescription toolDescription)
    {
        // The edit is created before the cache is dropped, so the next GetEdits includes it; with
        // no layer, the returned EditModel wraps null.
        var edit = _layer?.CreateEdit(toolDescription);

        _editsCache = null;
        ClearEditsCache();

        return new EditModel(edit);
    }

    /// <inheritdoc/>
    public string GetLayerFileName() => System.IO.Path.GetFileName(Path);

    /// <inheritdoc/>
    public void Enable()
    {
        // The local flag is set first, so IsEnabled reflects the request even after the layer has
        // been disposed.
        IsEnabled = true;
        _layer?.Enable();
    }

    /// <inheritdoc/>
    public void Disable()
    {
        IsEnabled = false;
        _layer?.Disable();
    }

    /// <inheritdoc/>
    public void SetName(string name)
    {
        Name = name;
        _layer?.SetName(name);
    }

    /// <inheritdoc/>
    public void FlipHorizontally()
    {
        _layer?.FlipHorizontally();
        // Passing null signals that the transform changed without giving a matrix.
        TransformChanged?.Invoke(null);
    }

    /// <inheritdoc/>
    public void FlipVertically()
    {
        _layer?.FlipVertically();
        TransformChanged?.Invoke(null);
    }

    /// <inheritdoc/>
    public void SetTransform(MatrixData matrixData)
    => _layer?.SetTransform(matrixData);

    /// <summary>
    /// Raises TransformChanged with a matrix the caller computed, without touching the layer.
    /// </summary>
    public void RaiseTransformChanged(Matrix transform)
    => TransformChanged?.Invoke(transform);

    /// <inheritdoc/>
    public void SetEffectParameter(string editId, string effectName,
        string paramName, float newValue, object optionalData, bool isPreview = false)
    {
        // The cache is dropped even when editId is empty and nothing is forwarded.
        _editsCache = null;

        if (!string.IsNullOrEmpty(editId))
        {
            _layer?.SetEffectParameter(editId, effectName, paramName, newValue, optionalData);
            ClearEditsCache();

            // Preview changes do not raise PeopleLayerUpdated; only committed changes on a people
            // layer do.
            if (IsPeopleLayer && !isPreview)
            {
                PeopleLayerUpdated?.Invoke(Id);
            }
        }
    }

    /// <inheritdoc/>
    public void SetEffectParameters(string editId, List<Tuple<string, string, float>> parameters, bool isPreview = false)
    {
        _editsCache = null;

        if (!string.IsNullOrEmpty(editId))
        {
            _layer?.SetEffectParameters(editId, parameters);
            ClearEditsCache();

            if (IsPeopleLayer && !isPreview)
            {
                PeopleLayerUpdated?.Invoke(Id);
            }
        }
    }

    /// <inheritdoc/>
    public bool GetIsEditHasMask(string editId)
    {
        // An empty id or a disposed layer means no mask (false).
        if (string.IsNullOrEmpty(editId) || _layer is null)
        {
            return false;
        }

        return _layer.GetIsEditHasMask(editId);
    }

    /// <inheritdoc/>
    public bool GetIsEditHasDefaultParameters(string editId)
    {
        // An empty id or a disposed layer counts as having default parameters (true).
        if (string.IsNullOrEmpty(editId) || _layer == null)
        {
            return true;
        }

        return _layer.GetIsEditHasDefaultParameters(editId);
    }

    /// <inheritdoc/>
    public IntSize GetSize() => _layer?.GetSize() ?? IntSize.Empty;

    /// <inheritdoc/>
    public void RemoveCurrentEdit()
    {
        // EditRemoved is raised even when there is no layer to remove from.
        _editsCache = null;
        _layer?.RemoveCurrentEdit();
        EditRemoved?.Invoke();
    }

    /// <inheritdoc/>
    public void ResetEdit(string editId, bool raiseEvents)
    {
        _editsCache = null;
        _layer?.ResetEdit(editId);

        // raiseEvents only controls EditReseted; a people layer still raises PeopleLayerUpdated.
        if (raiseEvents)
            EditReseted?.Invoke();

        if (IsPeopleLayer)
            PeopleLayerUpdated?.Invoke(Id);
    }

    /// <inheritdoc/>
    public string StoreEdit(string editId) => string.IsNullOrEmpty(editId)
        ? string.Empty
        : _layer?.StoreEdit(editId);

    /// <inheritdoc/>
    public string StoreEditFully(string editId)
    => string.IsNullOrEmpty(editId)
        ? string.Empty
        : _layer?.StoreEditFully(editId);

    /// <inheritdoc/>
    public void ResetEditCollection()
    {
        // The layer is reset before the cache is dropped and the event raised, so a listener
        // calling GetEdits gets the rebuilt list.
        _layer?.ResetEditCollection();
        _editsCache = null;
        RaiseEditCollectionChanged();
    }

    /// <inheritdoc/>
    public void RestoreEditCollection(string editCollectionId)
    {
        _layer?.RestoreEditCollection(editCollectionId);
        _editsCache = null;
        RaiseEditCollectionChanged();
    }

    /// <inheritdoc/>
    public string StoreEditCollection() => _layer?.StoreEditCollection();

    /// <inheritdoc/>
    public async Task<bool> RestoreEditAsync(string editId, string editStateId)
    {
        _editsCache = null;
        var result = false;

        // Both ids must be non-empty; otherwise the method returns false without calling the
        // layer, though the cache has already been dropped.
        if (!string.IsNullOrEmpty(editId) && !string.IsNullOrEmpty(editStateId))
        {
            result = await _layer?.RestoreEditAsync(editId, editStateId);
            // Only a successful restore clears the cache again and notifies people-layer
            // listeners.
            if (result)
            {
                ClearEditsCache();

                if (IsPeopleLayer)
                {
                    PeopleLayerUpdated?.Invoke(Id);
                }
            }
        }

        return result;
    }

    /// <inheritdoc/>
    public async Task<bool> RestoreEditFullyAsync(string editId, string editStateId)
    {
        // Unlike RestoreEditAsync, the ids are not checked here, and the cache is cleared whatever
        // the result.
        var result = await _layer?.RestoreEditFullyAsync(editId, editStateId);

        ClearEditsCache();

        return result;
    }

    /// <inheritdoc/>
    public void EnableEdit(string editId) => _layer?.EnableEdit(editId);

    /// <inheritdoc/>
    public void DisableEdit(string editId) => _layer?.DisableEdit(editId);

    /// <inheritdoc/>
    public Dictionary<string, List<IParameter>> GetParametersForEdit(string editId, FilterType editType)
    {
        // FilterType.None returns a new empty dictionary without asking the layer.
        if (editType == FilterType.None)
        {
            return new Dictionary<string, List<IParameter>>();
        }

        return _layer?.GetEditParameters(editId);
    }

    /// <inheritdoc/>
    public Dictionary<string, List<IParameter>> GetEditParameters(string editId)
    => _layer?.GetEditParameters(editId);

    /// <inheritdoc/>
    public MatrixData GetTransform()
    => _layer == null ? default : _layer.GetTransform();

    /// <inheritdoc/>
    public MatrixData GetDefaultTransform()
    => _layer == null ? default : _layer.GetDefaultTransform();

    /// <inheritdoc/>
    public void SetOpacity(float opacity)
    => _layer?.SetOpacity(opacity);

    /// <inheritdoc/>
    public float GetOpacity()
    => _layer == null ? 1.0f : _layer.GetOpacity();

    /// <inheritdoc/>
    public void SetBlendMode(IMiplBlendMode miplBlendMode)
    => _layer?.SetBlendMode(miplBlendMode);

    /// <inheritdoc/>
    public IMiplBlendMode GetBlendMode() => _layer?.GetBlendMode();

    /// <inheritdoc/>
    public void ResetIsNewLayer() => IsNewLayer = false;

    /// <inheritdoc/>
    public void ResetLayerProperties()
    {
        // The mask flag is cleared first, which raises HasMaskChanged(false); the layer is reset
        // next, then Reset is raised.
        SetHasMask(false);
        _layer?.ResetLayerProperties();
        Reset?.Invoke();
    }

    /// <inheritdoc/>
    public string StoreAdjustmentLayerState()
    => _layer?.StoreAdjustmentLayerState();

    /// <inheritdoc/>
    public void RestoreAdjustmentLayerState(string stateId)
    {
        // Listeners receive the id read from the layer after the restore.
        _layer?.RestoreAdjustmentLayerState(stateId);
        LayerUpdated?.Invoke(_layer?.Id);
    }

    /// <inheritdoc/>
    public string StoreLayerProperties()
    => _layer?.StoreLayerProperties();

    /// <inheritdoc/>
    public void RestoreLayerProperties(string storedLayerPropertiesId)
    {
        // The mask flag is cleared, the layer's properties are restored, and then the resulting
        // transform is read back so listeners get a concrete matrix.
        SetHasMask(false);
        _layer?.RestoreLayerProperties(storedLayerPropertiesId);

        var matrixData = _layer?.GetTransform() ?? default;
        // The WPF Matrix constructor takes M11, M12, M21, M22, OffsetX and OffsetY in that order,
        // copied field for field from MatrixData.
        var matrix = new Matrix(
            matrixData.M11, matrixData.M12,
            matrixData.M21, matrixData.M22,
            matrixData.OffsetX, matrixData.OffsetY);

        TransformChanged?.Invoke(matrix);
    }

    /// <inheritdoc/>
    public bool HasDefaultProperties()
        => _layer?.HasDefaultProperties() ?? true;

    /// <inheritdoc/>
    public void SetAutoScale(ScaleMode scaleMode)
    {
        // The auto scale changes the transform, but no matrix is computed here, so the event
        // carries null.
        _layer?.SetAutoScale(scaleMode);
        TransformChanged?.Invoke(null);
    }

    /// <inheritdoc/>
    public ScaleMode GetOriginalScaleMode() =>
        _layer?.GetOriginalScaleMode() ?? default;

    /// <inheritdoc/>
    public void ClearEditsCache() => _editsCache = null;

    /// <inheritdoc/>
    public void ResurrectAndApplyEdit(string editId)
    {
        // The cache is dropped after the layer applies the edit, so EditResurrect listeners see
        // the new edit list.
        _layer?.ResurrectAndApplyEdit(editId);
        _editsCache = null;
        RaiseEditResurrect();
    }

    /// <inheritdoc/>
    public void SetHasMask(bool hasMask)
    {
        // The event is raised on every call, even when the value does not change.
        HasMask = hasMask;
        HasMaskChanged?.Invoke(hasMask);
    }

    /// <inheritdoc/>
    public void BeginEraseModeOnLayer(string editId)
    {
        // The current edit is set first, so erase mode starts on that edit.
        _layer?.SetCurrentEdit(editId);
        _layer?.BeginEraseModeOnLayer();
    }

    /// <inheritdoc/>
    public void EraseDust()
    {
        // This stays true until the layer reports back through OnEraseDustRequested, which clears
        // it.
        IsDustRemoving = true;
        _layer?.EraseDust();
    }

    /// <inheritdoc/>
    public void EraseWires()
    {
        // Cleared by OnEraseWiresRequested when the layer reports a status.
        IsWiresRemoving = true;
        _layer?.EraseWires();
    }

    /// <inheritdoc/>
    public void EraseMasked()
    {
        // Cleared by OnEraseMaskedRequested, which also drops the edit cache.
        IsErasing = true;
        _layer?.EraseMasked();
    }

    /// <inheritdoc/>
    public void RestoreMasked()
    => _layer?.RestoreMasked();

    /// <inheritdoc/>
    public void FinishEraseMode()
    {
        // The cache is dropped before the layer leaves erase mode.
        ClearEditsCache();
        _layer?.FinishEraseMode();
    }

    /// <summary>
    /// Sets the layer's current edit to an empty id.
    /// </summary>
    public void ResetEdits()
    => _layer?.SetCurrentEdit(string.Empty);

    /// <inheritdoc/>
    public void SetCurrentEdit(string editId)
    => _layer?.SetCurrentEdit(editId);

    /// <inheritdoc/>
    public void Bind()
    {
        // Layers of the Personality group are never bound or unbound; a layer with no group (null)
        // passes this check, since null is not equal to Personality.
        if (PersonGroupType != Common.ImageProcessing.Primitives.PersonGroupType.Personality)
        {
            IsBinded = true;
            _layer?.Bind();
            // Binding raises PeopleLayerUpdated, but Unbind does not.
            PeopleLayerUpdated?.Invoke(Id);
        }
    }

    /// <inheritdoc/>
    public void Unbind()
    {
        if (PersonGroupType != Common.ImageProcessing.Primitives.PersonGroupType.Personality)
        {
            IsBinded = false;
            _layer?.Unbind();
        }
    }

    /// <inheritdoc/>
    public void UpdateIsBinded()
    => IsBinded = _layer != null && _layer.GetIsBinded();

    /// <inheritdoc/>
    public List<Dictionary<string, List<IParameter>>> GetLayerParameters()
    => _layer?.GetLayerParameters();

    /// <inheritdoc/>
    public void SetLayerParameters(List<Dictionary<string, List<IParameter>>> parameters)
    {
        // This raises PeopleLayerUpdated whether or not IsPeopleLayer is true.
        ClearEditsCache();
        _layer?.SetLayerParameters(parameters);
        PeopleLayerUpdated?.Invoke(Id);
    }

    /// <inheritdoc/>
    public void SetLayerParametersToDefault()
    {
        ClearEditsCache();
        _layer?.SetLayerParametersToDefault();
        PeopleLayerUpdated?.Invoke(Id);
    }

    #endregion
    #region Приватные методы

    /// <summary>
    /// Used by ResetEditCollection and RestoreEditCollection after they drop the cache.
    /// </summary>
    private void RaiseEditCollectionChanged()
    => EditCollectionChanged?.Invoke();

    /// <summary>
    /// A disposed layer is never raw.
    /// </summary>
    private bool GetIsLayerRaw()
    => _layer != null && _layer.LayerSourceIsRawImage();

    #endregion
    #region Обработка событий

    /// <summary>
    /// Recomputes EffectRenderInProgress from each tool status and passes the status to the
    /// reporter.
    /// </summary>
    private void OnToolProcessingStatusChanged(ProcessingType type,
        ProcessingStatusEnum status, string toolName)
    {
        // A parameter render that is started or processing is counted as still in progress. Every
        // other status outside EffectApplied counts as finished and raises ParamRenderFinished.
        EffectRenderInProgress = type == ProcessingType.EffectApplied ||
            ((status is ProcessingStatusEnum.Start or ProcessingStatusEnum.Processing) && type == ProcessingType.EffectParamRendered);

        // Examples: EffectApplied with any status gives true, and nothing is raised.
        // EffectParamRendered with Start gives true. EffectParamRendered with any other status, or
        // any other type, gives false and raises ParamRenderFinished.
        if (!EffectRenderInProgress)
        {
            ParamRenderFinished?.Invoke(Id);
        }

        // The reporter is notified on every call, after the flag and event have been updated.
        _processingStatusReporter.NotifyStatusChanged(type, status, toolName);
    }

    private void OnSetEditStatusChanged(ProcessingType type, ProcessingStatusEnum status)
    {
        // Edit status changes are passed to the reporter without a tool name.
        _processingStatusReporter.NotifyStatusChanged(type, status);
    }

    private void OnEraseWiresRequested(ImageInpaintStatuses status)
    {
        // The flag is cleared on any status the layer reports, not only on completion.
        IsWiresRemoving = false;
        EraseWiresRequested?.Invoke(status, Id);
    }

    private void OnEraseDustRequested(ImageInpaintStatuses status)
    {
        // Same as for wires: any reported status ends the dust-removal flag.
        IsDustRemoving = false;
        EraseDustRequested?.Invoke(status, Id);
    }

    private void OnEraseMaskedRequested(ImageInpaintStatuses status)
    {
        // Any reported status ends the masked-erase flag.
        IsErasing = false;
        // The erase changed the layer's edit.
        ClearEditsCache();
        EraseMaskedRequested?.Invoke(status, Id);
    }

    private void OnPreviewChanged(ICommonImageInfo info)
    {
        // The preview becomes null when the info is not a CreatedImageInfo.
        Preview = (info as CreatedImageInfo)?.Bitmap;
        PreviewChanged?.Invoke();
        // Logging happens after the event, so only the first preview of a mask-created layer ends
        // the timing entry.
        WritePerformanceLog();
    }

    private void RaiseEditResurrect() => EditResurrect?.Invoke();

    private void WritePerformanceLog()
    {
        if (_isNeedWriteLog)
        {
            // Writes the end of the timing entry with the masking description; the flag is cleared
            // next so it is not written again.
            _logger.WriteLogEnd($"Mask {_layerLogAction}");
            _isNeedWriteLog = false;
        }
    }

    #endregion
    #region Высвобождение неуправляемых ресурсов

    /// <inheritdoc/>
    public void Dispose() => _layer = null;

    #endregion
}
