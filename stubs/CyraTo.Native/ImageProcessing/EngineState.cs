// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
using System.Collections.Generic;
using System.Linq;
using Common.ImageProcessing.Primitives;
using CyraTo;
using Newtonsoft.Json;

namespace ImageProcessing
{
    /// <summary>
    /// Everything the engine keeps of one image that a saved state restores: the layer stack
    /// (the base layer first), the layers removed from it that may come back, the preset and the
    /// crop (its angle and the part of the image kept, empty for the whole image).
    /// </summary>
    internal sealed class EngineState
    {
        public List<EngineLayer> Layers { get; set; } = new List<EngineLayer>();

        public List<EngineLayer> RemovedLayers { get; set; } = new List<EngineLayer>();

        public string PresetUuid { get; set; }

        public float PresetAmount { get; set; }

        public double CropAngle { get; set; }

        public IntRect CropRect { get; set; }

        public EngineState Clone()
        {
            return new EngineState
            {
                Layers = Layers.Select(layer => layer.Clone()).ToList(),
                RemovedLayers = RemovedLayers.Select(layer => layer.Clone()).ToList(),
                PresetUuid = PresetUuid,
                PresetAmount = PresetAmount,
                CropAngle = CropAngle,
                CropRect = CropRect
            };
        }
    }

    /// <summary>
    /// One layer: its source image, properties, mask (null for none; one float a pixel, 0 to 1)
    /// and edits. Adjustment layers have no image of their own and the base image's size.
    /// </summary>
    internal sealed class EngineLayer
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string ImagePath { get; set; }

        public bool IsBase { get; set; }

        public bool IsAdjustment { get; set; }

        public bool IsEnabled { get; set; } = true;

        public bool IsBinded { get; set; }

        public float Opacity { get; set; } = 1f;

        public MiplBlendMode BlendMode { get; set; }

        public ScaleMode OriginalScaleMode { get; set; }

        public ScaleMode ScaleMode { get; set; }

        public MatrixData Transform { get; set; } = MatrixData.Identity;

        public MatrixData DefaultTransform { get; set; } = MatrixData.Identity;

        public LayerMaskingType MaskingType { get; set; }

        public bool FlippedHorizontally { get; set; }

        public bool FlippedVertically { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>
        /// The pixels are never changed in place, so clones share them; a saved state keeps the
        /// path and the flips instead, and the pixels are read again when it is loaded, with
        /// what the edits erased or cloned added.
        /// </summary>
        [JsonIgnore]
        public EngineImage Image { get; set; }

        public float[] Mask { get; set; }

        /// <summary>
        /// What erase mode marks to be erased on this layer; null for nothing.
        /// </summary>
        public float[] EraseMask { get; set; }

        public List<EngineEdit> Edits { get; set; } = new List<EngineEdit>();

        public List<EngineEdit> RemovedEdits { get; set; } = new List<EngineEdit>();

        public string CurrentEditId { get; set; }

        public EngineLayer Clone()
        {
            EngineLayer copy = (EngineLayer)MemberwiseClone();
            copy.Mask = (float[])Mask?.Clone();
            copy.EraseMask = (float[])EraseMask?.Clone();
            copy.Edits = Edits.Select(edit => edit.Clone()).ToList();
            copy.RemovedEdits = RemovedEdits.Select(edit => edit.Clone()).ToList();
            return copy;
        }
    }

    /// <summary>
    /// One edit: a tool applied to a layer, with the tool's effects and their parameters, an
    /// optional mask of its own and masks of single effects by number.
    /// </summary>
    internal sealed class EngineEdit
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsEnabled { get; set; } = true;

        public List<EngineEffect> Effects { get; set; } = new List<EngineEffect>();

        public float[] Mask { get; set; }

        public Dictionary<int, float[]> EffectMasks { get; set; } = new Dictionary<int, float[]>();

        /// <summary>
        /// What the edit's erasing or cloning changed in its layer's pixels (three floats a pixel,
        /// added to the layer's image); null for nothing. It is never changed in place, so clones
        /// share it.
        /// </summary>
        public float[] PixelChange { get; set; }

        /// <summary>
        /// True while every parameter is at its default and the edit has erased or cloned nothing.
        /// </summary>
        [JsonIgnore]
        public bool IsReseted => PixelChange == null && Effects.All(effect => effect.Parameters.All(parameter => parameter.Value == parameter.DefaultValue));

        /// <summary>
        /// True when the edit's mask or one of its effect masks masks any pixel.
        /// </summary>
        [JsonIgnore]
        public bool HasMask => MiplApi.IsMasked(Mask) || EffectMasks.Values.Any(MiplApi.IsMasked);

        public EngineEdit Clone()
        {
            EngineEdit copy = (EngineEdit)MemberwiseClone();
            copy.Effects = Effects.Select(effect => effect.Clone()).ToList();
            copy.Mask = (float[])Mask?.Clone();
            copy.EffectMasks = EffectMasks.ToDictionary(pair => pair.Key, pair => (float[])pair.Value.Clone());
            return copy;
        }
    }

    internal sealed class EngineEffect
    {
        public string Name { get; set; }

        public List<EngineParameter> Parameters { get; set; } = new List<EngineParameter>();

        public EngineEffect Clone()
        {
            return new EngineEffect { Name = Name, Parameters = Parameters.Select(parameter => parameter.Clone()).ToList() };
        }
    }

    internal sealed class EngineParameter
    {
        public string Name { get; set; }

        public float Value { get; set; }

        public float DefaultValue { get; set; }

        public object OptionalData { get; set; }

        public EngineParameter Clone() => (EngineParameter)MemberwiseClone();
    }

    /// <summary>
    /// A decoded image: three floats a pixel (0 to 1), row by row. It is not changed once made.
    /// </summary>
    internal sealed class EngineImage
    {
        public EngineImage(int width, int height, float[] pixels, bool isRaw)
        {
            Width = width;
            Height = height;
            Pixels = pixels;
            IsRaw = isRaw;
        }

        public int Width { get; }

        public int Height { get; }

        public float[] Pixels { get; }

        public bool IsRaw { get; }
    }
}
