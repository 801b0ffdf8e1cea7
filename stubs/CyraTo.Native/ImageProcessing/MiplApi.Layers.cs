// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Primitives;
using CyraTo;

namespace ImageProcessing
{
    internal sealed unsafe partial class MiplApi
    {
        private readonly Dictionary<string, LayerProperties> _storedLayerProperties = new Dictionary<string, LayerProperties>();
        private readonly Dictionary<string, EngineLayer> _storedAdjustmentLayers = new Dictionary<string, EngineLayer>();

        private sealed record LayerProperties(string LayerId, float Opacity, MiplBlendMode BlendMode, ScaleMode ScaleMode, MatrixData Transform);

        #region Layer stack

        /// <summary>
        /// The layers from the bottom (the base layer) up, each with a new wrapper.
        /// </summary>
        public IReadOnlyCollection<ExtendedLayerInfo> GetLayersInfo()
        {
            return _state.Layers
                .Select(layer => new ExtendedLayerInfo(new Layer(layer.Id, this, layer.IsAdjustment), layer.Name, layer.ImagePath, layer.IsEnabled, IsMasked(layer.Mask), layer.IsBase))
                .ToList();
        }

        /// <summary>
        /// Puts the image at the path on top of the stack as a new layer and returns its id, or
        /// null when the engine cannot read the image.
        /// </summary>
        public string CreateLayer(string filePath, float opacity, IMiplBlendMode blendMode, ScaleMode scaleMode)
        {
            GetBaseLayer();
            EngineImage image = ReadImage(filePath);
            if (image == null)
                return null;

            EngineLayer layer = NewLayer(Path.GetFileName(filePath), filePath, image, scaleMode);
            layer.Opacity = Math.Clamp(opacity, 0f, 1f);
            layer.BlendMode = blendMode is null ? MiplBlendMode.Normal : (MiplBlendMode)blendMode;
            _state.Layers.Add(layer);
            return layer.Id;
        }

        /// <summary>
        /// Puts a new adjustment layer (no image, the base image's size) on top of the stack, with
        /// an edit for each of the given tools (with none given, those the composer was handed for
        /// adjustment layers), and returns its id.
        /// </summary>
        public string AddAdjustmentLayer(IEnumerable<ToolDescription> activeTools, string name, LayerMaskingType type)
        {
            EngineLayer baseLayer = GetBaseLayer();
            EngineLayer layer = new EngineLayer
            {
                Id = NewId("layer"),
                Name = name,
                IsAdjustment = true,
                MaskingType = type,
                Width = baseLayer.Width,
                Height = baseLayer.Height
            };
            List<ToolDescription> tools = activeTools?.ToList() ?? new List<ToolDescription>();
            foreach (ToolDescription tool in tools.Count > 0 ? tools : AdjustmentLayerTools)
                AddEdit(layer, tool);

            _state.Layers.Add(layer);
            return layer.Id;
        }

        /// <summary>
        /// Takes the layer off the stack; ResurrectLayer can put it back. The base layer stays.
        /// </summary>
        public void RemoveLayer(string layerId)
        {
            EngineLayer layer = FindLayer(layerId);
            if (layer.IsBase)
                throw new InvalidOperationException("The base layer cannot be removed.");

            _state.Layers.Remove(layer);
            _state.RemovedLayers.Add(layer);
            if (_drawTarget?.LayerId == layerId)
                _drawTarget = null;
        }

        /// <summary>
        /// Puts a removed layer back at the position (1 is just above the base layer).
        /// </summary>
        public void ResurrectLayer(string layerId, ulong position)
        {
            EngineLayer layer = _state.RemovedLayers.FirstOrDefault(removed => removed.Id == layerId)
                ?? throw new ArgumentException($"The engine has removed no layer '{layerId}'.", nameof(layerId));
            if (position < 1 || position > (ulong)_state.Layers.Count)
                throw new ArgumentOutOfRangeException(nameof(position), position, "The position is outside the layer stack.");

            _state.RemovedLayers.Remove(layer);
            _state.Layers.Insert((int)position, layer);
        }

        /// <summary>
        /// A copy of the layer, with new ids for it and its edits, just above it.
        /// </summary>
        public string DuplicateLayer(string layerId)
        {
            EngineLayer source = FindLayer(layerId);
            EngineLayer copy = source.Clone();
            copy.Id = NewId("layer");
            copy.IsBase = false;
            foreach (EngineEdit edit in copy.Edits.Concat(copy.RemovedEdits))
            {
                string editId = NewId("edit");
                if (copy.CurrentEditId == edit.Id)
                    copy.CurrentEditId = editId;
                edit.Id = editId;
            }

            _state.Layers.Insert(_state.Layers.IndexOf(source) + 1, copy);
            return copy.Id;
        }

        /// <summary>
        /// As DuplicateLayer; with invert the copy's mask is the inverse of the source's (no mask
        /// inverts to a full one).
        /// </summary>
        public string DuplicateAdjustmentLayer(string layerId, bool invert)
        {
            string copyId = DuplicateLayer(layerId);
            if (invert)
            {
                EngineLayer copy = FindLayer(copyId);
                copy.Mask = Inverted(copy.Mask ?? new float[copy.Width * copy.Height]);
            }

            return copyId;
        }

        public void MoveLayers(ulong sourceIdx, ulong destinationIdx)
        {
            MoveLayer(sourceIdx, destinationIdx, 0);
        }

        /// <summary>
        /// Adjustment layer indices count from the first layer above the base layer.
        /// </summary>
        public void MoveAdjustmentLayers(ulong sourceIdx, ulong destinationIdx)
        {
            MoveLayer(sourceIdx, destinationIdx, 1);
        }

        private void MoveLayer(ulong sourceIdx, ulong destinationIdx, int first)
        {
            ulong count = (ulong)(_state.Layers.Count - first);
            if (sourceIdx >= count)
                throw new ArgumentOutOfRangeException(nameof(sourceIdx), sourceIdx, "The index is outside the layer stack.");
            if (destinationIdx >= count)
                throw new ArgumentOutOfRangeException(nameof(destinationIdx), destinationIdx, "The index is outside the layer stack.");

            EngineLayer layer = _state.Layers[first + (int)sourceIdx];
            _state.Layers.RemoveAt(first + (int)sourceIdx);
            _state.Layers.Insert(first + (int)destinationIdx, layer);
        }

        /// <summary>
        /// Every edit back to its defaults, the masks cleared and the properties reset.
        /// </summary>
        public void ResetLayer(string layerId)
        {
            EngineLayer layer = FindLayer(layerId);
            foreach (EngineEdit edit in layer.Edits)
                ResetEdit(layer, edit);

            layer.Mask = null;
            layer.EraseMask = null;
            ResetLayerProperties(layer);
        }

        public void DisableLayer(string layerId) => FindLayer(layerId).IsEnabled = false;

        public void EnableLayer(string layerId) => FindLayer(layerId).IsEnabled = true;

        public void SetLayerName(string layerId, string name) => FindLayer(layerId).Name = name;

        public bool GetIsBinded(string layerId) => FindLayer(layerId).IsBinded;

        public void BindLayer(string layerId) => FindLayer(layerId).IsBinded = true;

        public void UnbindLayer(string layerId) => FindLayer(layerId).IsBinded = false;

        #endregion

        #region Layer properties

        public void SetLayerOpacity(string layerId, float opacity) => FindLayer(layerId).Opacity = Math.Clamp(opacity, 0f, 1f);

        public float GetLayerOpacity(string layerId) => FindLayer(layerId).Opacity;

        public void SetLayerBlendMode(string layerId, IMiplBlendMode blendMode)
        {
            ArgumentNullException.ThrowIfNull(blendMode);
            FindLayer(layerId).BlendMode = (MiplBlendMode)blendMode;
        }

        public IMiplBlendMode GetLayerBlendMode(string layerId) => FindLayer(layerId).BlendMode;

        public void SetLayerTransformation(string layerId, MatrixData matrixData) => FindLayer(layerId).Transform = matrixData;

        public MatrixData GetLayerTransformation(string layerId) => FindLayer(layerId).Transform;

        public MatrixData GetDefaultLayerTransformation(string layerId) => FindLayer(layerId).DefaultTransform;

        /// <summary>
        /// Fits the layer to the base image anew with the scale mode.
        /// </summary>
        public void SetAutoScaleForLayer(string layerId, ScaleMode scaleMode)
        {
            EngineLayer layer = FindLayer(layerId);
            layer.ScaleMode = scaleMode;
            layer.Transform = FitTransform(layer, scaleMode);
        }

        public ScaleMode GetOriginalScaleMode(string layerId) => FindLayer(layerId).OriginalScaleMode;

        public IntSize GetOriginalSize(string layerId)
        {
            EngineLayer layer = FindLayer(layerId);
            return new IntSize(layer.Width, layer.Height);
        }

        public void ResetLayerProperties(string layerId) => ResetLayerProperties(FindLayer(layerId));

        /// <summary>
        /// Opacity 1, normal blending, the transform of the layer's original scale mode and no mask.
        /// </summary>
        public bool HasDefaultProperties(string layerId)
        {
            EngineLayer layer = FindLayer(layerId);
            return layer.Opacity == 1f && layer.BlendMode == MiplBlendMode.Normal && layer.ScaleMode == layer.OriginalScaleMode
                && layer.Transform.Equals(layer.DefaultTransform) && !IsMasked(layer.Mask);
        }

        public string StoreLayerProperties(string layerId)
        {
            EngineLayer layer = FindLayer(layerId);
            string id = NewId("properties");
            _storedLayerProperties[id] = new LayerProperties(layerId, layer.Opacity, layer.BlendMode, layer.ScaleMode, layer.Transform);
            return id;
        }

        public void RestoreLayerProperties(string layerId, string storedLayerPropertiesId)
        {
            EngineLayer layer = FindLayer(layerId);
            if (storedLayerPropertiesId == null || !_storedLayerProperties.TryGetValue(storedLayerPropertiesId, out LayerProperties properties) || properties.LayerId != layerId)
                throw new ArgumentException($"The engine holds no properties '{storedLayerPropertiesId}' of layer '{layerId}'.", nameof(storedLayerPropertiesId));

            layer.Opacity = properties.Opacity;
            layer.BlendMode = properties.BlendMode;
            layer.ScaleMode = properties.ScaleMode;
            layer.Transform = properties.Transform;
        }

        /// <summary>
        /// A copy of the whole layer: its mask, edits and properties.
        /// </summary>
        public string StoreAdjustmentLayerState(string layerId)
        {
            string id = NewId("layerstate");
            _storedAdjustmentLayers[id] = FindLayer(layerId).Clone();
            return id;
        }

        public void RestoreAdjustmentLayerState(string layerId, string stateId)
        {
            EngineLayer layer = FindLayer(layerId);
            if (stateId == null || !_storedAdjustmentLayers.TryGetValue(stateId, out EngineLayer stored) || stored.Id != layerId)
                throw new ArgumentException($"The engine holds no state '{stateId}' of layer '{layerId}'.", nameof(stateId));

            _state.Layers[_state.Layers.IndexOf(layer)] = stored.Clone();
        }

        #endregion

        #region Layer pixels

        public void FlipLayerHorizontally(string layerId) => FlipLayer(FindLayer(layerId), horizontally: true);

        public void FlipLayerVertically(string layerId) => FlipLayer(FindLayer(layerId), horizontally: false);

        public bool LayerSourceIsRawImage(string layerId) => FindLayer(layerId).Image?.IsRaw ?? false;

        /// <summary>
        /// Monochrome when every pixel has equal channels. The stand-in reads no camera data, so
        /// ISO and camera are unknown.
        /// </summary>
        public ImgMetadata GetMetadata(string layerId)
        {
            EngineImage image = GetPixels(FindLayer(layerId));
            bool isMonochrome = true;
            for (int i = 0; i < image.Pixels.Length && isMonochrome; i += 3)
                isMonochrome = image.Pixels[i] == image.Pixels[i + 1] && image.Pixels[i + 1] == image.Pixels[i + 2];

            return new ImgMetadata(isMonochrome, 0f, null, null);
        }

        /// <summary>
        /// The white balance that makes the picked pixel grey: a bluish pixel asks for a warmer
        /// temperature (above 6500 K), a reddish one for a cooler; a greenish pixel asks for
        /// magenta tint (above 0).
        /// </summary>
        public TemperatureTint GetWhiteBalanceForPickedPoint(string layerId, IntPoint point)
        {
            (float r, float g, float b) = GetPixel(FindLayer(layerId), point);
            float redBlue = r + b;
            float temperature = 6500f * (1f + (redBlue > 0f ? (b - r) / redBlue : 0f));
            float tint = Math.Clamp(g - redBlue / 2f, -1f, 1f);
            return new TemperatureTint(temperature, tint);
        }

        /// <summary>
        /// The brackets 0.1 either side of the picked pixel's luminance.
        /// </summary>
        public LuminositySettings CalculateLuminosityBrackets(string layerId, IntPoint point)
        {
            (float r, float g, float b) = GetPixel(FindLayer(layerId), point);
            float luminance = Luminance(r, g, b);
            return new LuminositySettings(Math.Max(0f, luminance - 0.1f), Math.Min(1f, luminance + 0.1f));
        }

        #endregion

        #region Helpers

        private EngineLayer FindLayer(string layerId)
        {
            EnsureRunning();
            return _state.Layers.FirstOrDefault(layer => layer.Id == layerId)
                ?? throw new ArgumentException($"The composer has no layer '{layerId}'.", nameof(layerId));
        }

        private EngineLayer GetBaseLayer()
        {
            EnsureRunning();
            return _state.Layers.FirstOrDefault(layer => layer.IsBase) ?? throw new InvalidOperationException("No image is loaded.");
        }

        private EngineLayer NewLayer(string name, string path, EngineImage image, ScaleMode scaleMode)
        {
            EngineLayer layer = new EngineLayer
            {
                Id = NewId("layer"),
                Name = name,
                ImagePath = path,
                Image = image,
                Width = image.Width,
                Height = image.Height,
                OriginalScaleMode = scaleMode,
                ScaleMode = scaleMode
            };
            layer.DefaultTransform = FitTransform(layer, scaleMode);
            layer.Transform = layer.DefaultTransform;
            return layer;
        }

        /// <summary>
        /// The transform that fits the layer's image onto the base image: whole and centred
        /// (AspectFit), covering it and centred (AspectFill) or stretched to it (ScaleToFill).
        /// The base layer itself needs none.
        /// </summary>
        private MatrixData FitTransform(EngineLayer layer, ScaleMode scaleMode)
        {
            EngineLayer baseLayer = _state.Layers.FirstOrDefault(other => other.IsBase);
            if (baseLayer == null || baseLayer == layer || layer.Width == 0 || layer.Height == 0)
                return MatrixData.Identity;

            double scaleX = (double)baseLayer.Width / layer.Width;
            double scaleY = (double)baseLayer.Height / layer.Height;
            if (scaleMode != ScaleMode.ScaleToFill)
                scaleX = scaleY = scaleMode == ScaleMode.AspectFill ? Math.Max(scaleX, scaleY) : Math.Min(scaleX, scaleY);

            return new MatrixData(scaleX, 0, 0, scaleY, (baseLayer.Width - layer.Width * scaleX) / 2, (baseLayer.Height - layer.Height * scaleY) / 2);
        }

        private static void ResetLayerProperties(EngineLayer layer)
        {
            layer.Opacity = 1f;
            layer.BlendMode = MiplBlendMode.Normal;
            layer.ScaleMode = layer.OriginalScaleMode;
            layer.Transform = layer.DefaultTransform;
        }

        /// <summary>
        /// The pixels a layer shows: its own image, or the base image for an adjustment layer.
        /// </summary>
        private EngineImage GetPixels(EngineLayer layer)
        {
            return layer.Image ?? GetBaseLayer().Image;
        }

        private (float R, float G, float B) GetPixel(EngineLayer layer, IntPoint point)
        {
            EngineImage image = GetPixels(layer);
            if (point.X < 0 || point.Y < 0 || point.X >= image.Width || point.Y >= image.Height)
                throw new ArgumentOutOfRangeException(nameof(point), $"({point.X}, {point.Y}) is outside the {image.Width}x{image.Height} image.");

            int index = (point.Y * image.Width + point.X) * 3;
            return (image.Pixels[index], image.Pixels[index + 1], image.Pixels[index + 2]);
        }

        private static float Luminance(float r, float g, float b)
        {
            return 0.2126f * r + 0.7152f * g + 0.0722f * b;
        }

        private static void FlipLayer(EngineLayer layer, bool horizontally)
        {
            if (layer.Image != null)
                layer.Image = Flip(layer.Image, horizontally);

            layer.Mask = Flip(layer.Mask, layer.Width, layer.Height, horizontally);
            layer.EraseMask = Flip(layer.EraseMask, layer.Width, layer.Height, horizontally);
            foreach (EngineEdit edit in layer.Edits)
            {
                edit.Mask = Flip(edit.Mask, layer.Width, layer.Height, horizontally);
                foreach (int key in edit.EffectMasks.Keys.ToList())
                    edit.EffectMasks[key] = Flip(edit.EffectMasks[key], layer.Width, layer.Height, horizontally);
                if (edit.PixelChange != null)
                    edit.PixelChange = Flip(new EngineImage(layer.Width, layer.Height, edit.PixelChange, false), horizontally).Pixels;
            }

            if (horizontally)
                layer.FlippedHorizontally = !layer.FlippedHorizontally;
            else
                layer.FlippedVertically = !layer.FlippedVertically;
        }

        private static EngineImage Flip(EngineImage image, bool horizontally)
        {
            float[] pixels = new float[image.Pixels.Length];
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    int target = horizontally ? y * image.Width + (image.Width - 1 - x) : (image.Height - 1 - y) * image.Width + x;
                    Array.Copy(image.Pixels, (y * image.Width + x) * 3, pixels, target * 3, 3);
                }
            }

            return new EngineImage(image.Width, image.Height, pixels, image.IsRaw);
        }

        private static float[] Flip(float[] mask, int width, int height, bool horizontally)
        {
            if (mask == null)
                return null;

            float[] flipped = new float[mask.Length];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                    flipped[horizontally ? y * width + (width - 1 - x) : (height - 1 - y) * width + x] = mask[y * width + x];
            }

            return flipped;
        }

        #endregion
    }
}
