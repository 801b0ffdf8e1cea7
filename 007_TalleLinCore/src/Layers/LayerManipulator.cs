using System;
using System.Threading;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ImageProcessing;
using Prism.Events;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;

namespace TalleLin.Core.Layers;

/// <summary>
/// Класс манипуляции со слоями.
/// </summary>
public class LayerManipulator : ILayerManipulator, ITextureLoader
{
    /// <summary>
    /// Every call goes through CurrentImageComposer, so an edit only reaches the image open at that
    /// moment, and with no image open the call does nothing.
    /// </summary>
    private readonly IImageComposerStorage _composerStorage;
    private readonly ICacheManager _cacheManager;
    private readonly IEventAggregator _eventAggregator;

    /// <summary>
    /// Конструктор <see cref="LayerManipulator"/>.
    /// </summary>
    /// <param name="composerStorage">Хранилище состояния редактора.</param>
    /// <param name="cacheManager">Менеджер кэша редактора.</param>
    /// <param name="eventAggregator">Шина событий приложения.</param>
    public LayerManipulator(
        IImageComposerStorage composerStorage,
        ICacheManager cacheManager,
        IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
        _composerStorage = composerStorage;
        _cacheManager = cacheManager;
    }

    #region API

    /// <inheritdoc/>
    public void CreateLayer(string filePath, float opacity,
        IMiplBlendMode blendMode, ScaleMode scaleMode)
    {
        // Cache first and pass on only the cached path. When caching yields null or empty, no
        // layer is created and split compare is left as it was.
        var cachedPath = _cacheManager.AddImageFileToCache(filePath);
        if (!string.IsNullOrEmpty(cachedPath))
        {
            // Split compare is switched off before the layer count changes. Removal and renaming
            // below do not switch it off.
            _eventAggregator
                .GetEvent<SplitCompareEnabled>()
                .Publish(false);
            _composerStorage.CurrentImageComposer?
                .CreateLayer(cachedPath, opacity, blendMode, scaleMode);
        }
    }

    /// <summary>
    /// Opens the file as a new layer of the open image, whole and fitted to it, at full opacity
    /// in the normal blend mode; the engine reads it, so the image reader takes no part.
    /// </summary>
    public void LoadImage(IImageReaderWrapper imageReader, string filePath, bool isAddLayer, bool isSelectLayer, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        CreateLayer(filePath, 1f, null, ScaleMode.AspectFit);
    }

    /// <inheritdoc/>
    public void DublicateLayer(string layerId, string name)
    {
        _eventAggregator
            .GetEvent<SplitCompareEnabled>()
            .Publish(false);
        _composerStorage.CurrentImageComposer?
            .DuplicateLayer(layerId, name);
    }

    /// <inheritdoc/>
    public void DuplicateAdjustmentLayer(string layerId, bool invert)
    {
        _eventAggregator
            .GetEvent<SplitCompareEnabled>()
            .Publish(false);
        _composerStorage.CurrentImageComposer?
            .DuplicateAdjustmentLayer(layerId, invert);
    }

    /// <inheritdoc/>
    public void RemoveLayer(string layerId, string name)
    => _composerStorage.CurrentImageComposer?.RemoveLayer(layerId, name);

    /// <inheritdoc/>
    public void FillLayer(string layerId)
    {
        var composer = _composerStorage.CurrentImageComposer;
        if (composer is not null)
        {
            // The layer has a mask from now on, so ending a drawing left open on it (a new layer's
            // mask tab) does not take it away as an empty new layer.
            composer.GetLayerById(layerId).SetHasMask(true);
            // Fill, clear and invert all run inside one drawing session opened on the target
            // layer. This way a mask action never lands on the layer another session was drawing
            // on.
            PerformLayerMaskAction(layerId, () =>
            {
                composer.FillMask();
            });
        }
    }

    /// <inheritdoc/>
    public void ClearLayer(string layerId)
    {
        var composer = _composerStorage.CurrentImageComposer;
        if (composer is not null)
        {
            // A cleared mask is an empty mask, which a new layer keeps as Fill's full one.
            composer.GetLayerById(layerId).SetHasMask(true);
            PerformLayerMaskAction(layerId, () =>
            {
                composer.ClearMask();
            });
            _eventAggregator.GetEvent<MaskCleared>().Publish();
        }
    }

    /// <inheritdoc/>
    public void InvertLayer(string layerId)
    {
        var composer = _composerStorage.CurrentImageComposer;
        if (composer is not null)
        {
            composer.GetLayerById(layerId).SetHasMask(true);
            PerformLayerMaskAction(layerId, () =>
            {
                composer.InvertMask();
            });
        }
    }

    /// <inheritdoc/>
    public void SetLayerName(string layerId, string newName)
        => _composerStorage.CurrentImageComposer?.SetLayerName(layerId, newName);

    /// <inheritdoc/>
    public void ShowMask(string layerId)
    {
        var composer = _composerStorage.CurrentImageComposer;
        if (composer is not null)
        {
            // A session left open on another layer is closed first, so the new session starts from
            // a finished state.
            if (composer.IsDrawingActive)
            {
                composer.FinishDrawing();
            }

            composer.BeginDrawingForLayer(layerId);
            // The mask stays shown while the drawing session stays open. HideMask turns it off and
            // closes the session.
            composer.SetShowMask(true);
        }
    }

    /// <inheritdoc/>
    public void HideMask(string layerId)
    {
        var composer = _composerStorage.CurrentImageComposer;
        // HideMask does nothing when no drawing is active. It then does not reset the show-mask
        // flag either.
        if (composer is not null && composer.IsDrawingActive)
        {
            // The flag is cleared before the session closes, so the mask is not left shown when
            // drawing ends.
            composer.SetShowMask(false);
            composer.FinishDrawing();
        }
    }

    #endregion
    #region Private

    /// <summary>
    /// Выполняем действие с маской слоя.
    /// </summary>
    /// <param name="layerId">Идентификатор слоя.</param>
    /// <param name="action">Целевое действие.</param>
    private void PerformLayerMaskAction(string layerId, Action action)
    {
        // The storage is read again at each step rather than once. If the current composer changes
        // partway through, the later steps act on the new one or are skipped when it is null.
        if (_composerStorage.CurrentImageComposer?.IsDrawingActive == true)
        {
            _composerStorage.CurrentImageComposer?.FinishDrawing();
        }

        _composerStorage.CurrentImageComposer?.BeginDrawingForLayer(layerId);
        action?.Invoke();
        // The session is always closed after the action, so each mask action is one complete draw
        // pass. If the action throws, this line is skipped and the session stays open.
        _composerStorage.CurrentImageComposer?.FinishDrawing();
        _eventAggregator.GetEvent<MaskChanged>().Publish();
    }

    #endregion
}
