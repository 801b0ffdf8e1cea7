/*
 * Contract for layer edits: CreateLayer builds a layer from an image file with opacity, blend mode
 * and scale mode, and every other call acts on an existing layer picked by its string id.
 */
using Common.ImageProcessing.Primitives;

namespace TalleLin.Core.Layers;

public interface ILayerManipulator
{
    void CreateLayer(string filePath, float opacity, IMiplBlendMode blendMode, ScaleMode scaleMode);
    void RemoveLayer(string layerId, string name);
    void DublicateLayer(string layerId, string name);
    void FillLayer(string layerId);
    void ClearLayer(string layerId);
    void InvertLayer(string layerId);
    void DuplicateAdjustmentLayer(string layerId, bool invert);
    void SetLayerName(string layerId, string newName);
    void ShowMask(string layerId);
    void HideMask(string layerId);
}
