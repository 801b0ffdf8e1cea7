using Common.Infrastructure.ImageProcessing;

namespace TalleLin.Core.Layers;

/// <summary>
/// Модель списка слоев.
/// </summary>
public class LayersModel
{
    #region Поля

    private readonly IImageComposerStorage _composerStorage;

    #endregion
    #region Конструкторы

    /// <summary>
    /// The storage is kept and CurrentImageComposer is read on every call, so moves always go to
    /// the image open at that moment.
    /// </summary>
    public LayersModel(IImageComposerStorage composerStorage)
    {
        _composerStorage = composerStorage;
    }

    #endregion
    #region API

    /// <summary>
    /// Перемещает корректирующий слой в списке.
    /// </summary>
    /// <param name="sourceIdx">Индекс исходного положения слоя.</param>
    /// <param name="destinationIdx">Индекс конечного положения слоя.</param>
    public void MoveAdjustmentLayers(int sourceIdx, int destinationIdx) =>
        _composerStorage?.CurrentImageComposer?.MoveAdjustmentLayers(sourceIdx, destinationIdx);

    #endregion
}
