// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/CyraTo.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using Common.Infrastructure.Enums;

namespace CyraTo
{
    /// <summary>
    /// The engine's entry points. Engine objects live in unmanaged memory as plain structs
    /// (see the std and mipl folders) and the pixel work is done on their float buffers. The
    /// second argument of the Delete functions is the C++ deleting flag: bit 1 frees the holder
    /// itself, otherwise only what it owns is freed.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        private static IntPtr _sentryCallback;
        private static string _stateVersion;
        private static readonly Dictionary<string, MiplEffect> _effects = new Dictionary<string, MiplEffect>();

        /// <summary>
        /// Engine state: set by AimerInitialize, cleared by AimerTearDown.
        /// </summary>
        internal static bool IsInitialized { get; private set; }

        internal static MiplContext Context { get; private set; }

        internal static string CacheDirectory { get; private set; }

        /// <summary>
        /// Renders at full resolution until a config says otherwise.
        /// </summary>
        internal static mipl.RenderConfig RenderConfig { get; private set; } = new mipl.RenderConfig { UseFullResolution = true };

        /// <summary>
        /// Models run on the graphics card until a config says otherwise.
        /// </summary>
        internal static ModelRunConfig MLRunConfig { get; private set; } = ModelRunConfig.Gpu;

        /// <summary>
        /// The version of the engine's saved-state format. Unless one is given, it is the
        /// engine build's version (major.minor.build).
        /// </summary>
        internal static string StateVersion
        {
            get => _stateVersion ??= typeof(NativeMethods).Assembly.GetName().Version?.ToString(3) ?? "0.0.0";
            set => _stateVersion = value;
        }

        #region Engine set-up

        /// <summary>
        /// Starts the engine with its cache folder. A missing folder is reported through the
        /// sentry callback (message, code, fingerprint as UTF-8) and fails the start.
        /// </summary>
        internal static MiplInitErrorCode AimerInitialize(MiplContext context, string cacheDirectory, IntPtr sentryCallback)
        {
            _sentryCallback = sentryCallback;
            if (string.IsNullOrEmpty(cacheDirectory) || !Directory.Exists(cacheDirectory))
            {
                ReportToSentry($"mipl: cache directory '{cacheDirectory}' is not available", (uint)MiplInitErrorCode.CacheDirectoryError, "mipl-init-cache");
                return MiplInitErrorCode.CacheDirectoryError;
            }

            Context = context;
            CacheDirectory = cacheDirectory;
            RegisterDescribedEffects();
            IsInitialized = true;
            return MiplInitErrorCode.Success;
        }

        internal static void AimerTearDown()
        {
            IsInitialized = false;
            CacheDirectory = null;
            _sentryCallback = IntPtr.Zero;
        }

        internal static string AimerGetStateVersion()
        {
            return StateVersion;
        }

        internal static void AimerSetMLRunConfig(ModelRunConfig config)
        {
            MLRunConfig = config;
        }

        internal static void AimerSetRenderConfig(mipl.RenderConfig config)
        {
            RenderConfig = config;
        }

        internal static mipl.RenderConfig ToNativeRenderConfig(Common.ImageProcessing.Primitives.RenderConfig config)
        {
            ArgumentNullException.ThrowIfNull(config);
            return new mipl.RenderConfig { UseFullResolution = config.UseFullResolution };
        }

        private static void ReportToSentry(string message, uint code, string fingerprint)
        {
            if (_sentryCallback == IntPtr.Zero)
                return;

            IntPtr messagePtr = Marshal.StringToCoTaskMemUTF8(message);
            IntPtr fingerprintPtr = Marshal.StringToCoTaskMemUTF8(fingerprint);
            try
            {
                ((delegate* unmanaged<sbyte*, uint, sbyte*, void>)_sentryCallback)((sbyte*)messagePtr, code, (sbyte*)fingerprintPtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(messagePtr);
                Marshal.FreeCoTaskMem(fingerprintPtr);
            }
        }

        #endregion

        #region Effects

        /// <summary>
        /// Adds an effect to the engine's catalogue under its name; MakeEffectWithID copies it.
        /// </summary>
        internal static void AimerRegisterEffect(MiplEffect effect)
        {
            _effects[effect.Name] = effect;
        }

        /// <summary>
        /// The engine's own effects are not rebuilt: its catalogue takes the effects that the
        /// program's effects description (EffectsInfo.plist, embedded beside this stand-in) names,
        /// each parameter starting from the description's raw default or 0. An extra-data
        /// parameter holds a list of numbers (a curve, the lights' order) or no texture yet. An
        /// effect registered already keeps its entry.
        /// </summary>
        internal static void RegisterDescribedEffects()
        {
            string resource = Array.Find(typeof(NativeMethods).Assembly.GetManifestResourceNames(), name => name.EndsWith(".EffectsInfo.plist", StringComparison.Ordinal));
            if (resource == null)
                return;

            using Stream stream = typeof(NativeMethods).Assembly.GetManifestResourceStream(resource);
            if (PListNet.PList.Load(stream) is not PListNet.Nodes.DictionaryNode root
                || !root.TryGetValue("AdjustmentLayers", out PListNet.PNode layers) || layers is not PListNet.Nodes.DictionaryNode layersNode)
                return;

            foreach (PListNet.Nodes.DictionaryNode effectNode in layersNode.Values.OfType<PListNet.Nodes.DictionaryNode>()
                         .SelectMany(layer => layer.Values.OfType<PListNet.Nodes.ArrayNode>())
                         .SelectMany(effects => effects.OfType<PListNet.Nodes.DictionaryNode>()))
            {
                if (!effectNode.TryGetValue("Identifier", out PListNet.PNode identifier) || identifier is not PListNet.Nodes.StringNode name || _effects.ContainsKey(name.Value))
                    continue;

                var parameters = new List<IMiplParameter>();
                var optionalData = new Dictionary<string, object>();
                if (effectNode.TryGetValue("Parameters", out PListNet.PNode parametersNode) && parametersNode is PListNet.Nodes.DictionaryNode parametersDictionary)
                {
                    foreach (KeyValuePair<string, PListNet.PNode> parameter in parametersDictionary)
                    {
                        var description = parameter.Value as PListNet.Nodes.DictionaryNode;
                        float defaultValue = description != null && description.TryGetValue("DefaultForNonlinearRaw", out PListNet.PNode rawDefault) && rawDefault is PListNet.Nodes.IntegerNode integer ? integer.Value : 0f;
                        parameters.Add(new DescribedEffectParameter(parameter.Key, defaultValue));
                        if (description != null && description.TryGetValue("Type", out PListNet.PNode type) && (type as PListNet.Nodes.StringNode)?.Value == "ExtraData")
                            optionalData[parameter.Key] = parameter.Key is "Curve" or "Order" ? new List<float>() : null;
                    }
                }

                _effects[name.Value] = new MiplEffect(name.Value, 0, parameters, optionalData);
            }
        }

        /// <summary>
        /// A new effect with the catalogue entry's parameters and the given ID, or null for a name
        /// the catalogue does not hold.
        /// </summary>
        internal static MiplEffect MakeEffectWithID(string name, int id)
        {
            if (name == null || !_effects.TryGetValue(name, out MiplEffect effect))
                return null;

            return new MiplEffect(name, id, effect.GetDefaultParameters(), effect.OptionalData);
        }

        #endregion

        #region Creating engine objects

        /// <summary>
        /// An empty (all 0) mask of the given size.
        /// </summary>
        internal static std.MaskImagePointer* CreateMaskImagePointer(int width, int height)
        {
            std.MaskImagePointer* pointer = Alloc<std.MaskImagePointer>();
            pointer->Pointer = NewMask(width, height);
            return pointer;
        }

        /// <summary>
        /// A preview of the mask at the given size, each preview pixel taken from the nearest mask
        /// pixel.
        /// </summary>
        internal static std.NativeMaskPreview* CreateMaskPreview(mipl.MaskImage* mask, int width, int height)
        {
            mipl.NativeImageBase* source = (mipl.NativeImageBase*)mask;
            mipl.NativeImageBase* preview = Alloc<mipl.NativeImageBase>();
            InitImage(preview, width, height, 1);
            for (int y = 0; y < height; y++)
            {
                int sourceY = (int)((long)y * source->Height / height);
                for (int x = 0; x < width; x++)
                {
                    int sourceX = (int)((long)x * source->Width / width);
                    preview->Data[(long)y * width + x] = source->Data[(long)sourceY * source->Width + sourceX];
                }
            }

            std.NativeMaskPreview* pointer = Alloc<std.NativeMaskPreview>();
            pointer->Pointer = preview;
            return pointer;
        }

        /// <summary>
        /// A black image of the given size with three float channels.
        /// </summary>
        internal static std.NativeImageData* CreateNativeImageData(int width, int height)
        {
            std.NativeImageData* data = Alloc<std.NativeImageData>();
            data->Pointer = NewImage(width, height);
            return data;
        }

        /// <summary>
        /// A controller in Brush mode painting into an empty mask of the given size.
        /// </summary>
        internal static std.BrushControllerPointer* CreateBrushControllerPointer(int width, int height)
        {
            mipl.BrushController* controller = Alloc<mipl.BrushController>();
            controller->Base.Mode = mipl.BrushMode.Brush;
            controller->Mask = NewMask(width, height);
            std.BrushControllerPointer* pointer = Alloc<std.BrushControllerPointer>();
            pointer->Pointer = controller;
            return pointer;
        }

        internal static std.BrushSettingPointer* CreateBrushSettingPointer(float radius, float opacity, float softness)
        {
            mipl.BrushSetting* setting = Alloc<mipl.BrushSetting>();
            setting->Radius = radius;
            setting->Opacity = opacity;
            setting->Softness = softness;
            std.BrushSettingPointer* pointer = Alloc<std.BrushSettingPointer>();
            pointer->Pointer = setting;
            return pointer;
        }

        /// <summary>
        /// A layer whose pixels are a black image of the given size.
        /// </summary>
        internal static std.LayerPointer* CreateLayerPointer(int width, int height)
        {
            std.LayerPointer* pointer = Alloc<std.LayerPointer>();
            pointer->Pointer = NewImage(width, height);
            return pointer;
        }

        internal static std.NativeColorProfile* CreateColorProfile(ReadOnlySpan<byte> iccData)
        {
            std.NativeColorProfile* profile = Alloc<std.NativeColorProfile>();
            profile->Data = CopyBytes(iccData);
            profile->Length = iccData.Length;
            return profile;
        }

        internal static std.NativeProfileFile* CreateProfileFile(ReadOnlySpan<byte> fileData)
        {
            std.NativeProfileFile* file = Alloc<std.NativeProfileFile>();
            file->Data = CopyBytes(fileData);
            file->Length = fileData.Length;
            return file;
        }

        #endregion

        #region Deleting and reaching engine objects

        internal static void DeleteMaskImagePointer(std.MaskImagePointer* pointer, uint flags)
        {
            FreeImage((mipl.NativeImageBase*)pointer->Pointer);
            pointer->Pointer = null;
            FreeHolder(pointer, flags);
        }

        internal static mipl.MaskImage* GetMaskImageHandle(std.MaskImagePointerBase* pointer)
        {
            return pointer == null ? null : pointer->Pointer;
        }

        internal static void DeleteMaskPreview(std.NativeMaskPreview* pointer, uint flags)
        {
            FreeImage(pointer->Pointer);
            pointer->Pointer = null;
            FreeHolder(pointer, flags);
        }

        internal static mipl.NativeImageBase* GetMaskPreviewImage(std.NativeMaskPreviewBase* pointer)
        {
            return pointer == null ? null : pointer->Pointer;
        }

        internal static void DeleteBrushControllerPointer(std.BrushControllerPointer* pointer, uint flags)
        {
            mipl.BrushController* controller = pointer->Pointer;
            if (controller != null)
            {
                FreeImage((mipl.NativeImageBase*)controller->Mask);
                FreeImage((mipl.NativeImageBase*)controller->SavedMask);
                NativeMemory.Free(controller);
            }

            pointer->Pointer = null;
            FreeHolder(pointer, flags);
        }

        internal static mipl.BrushController* GetBrushController(std.BrushControllerPointerBase* pointer)
        {
            return pointer == null ? null : pointer->Pointer;
        }

        internal static void DeleteBrushSettingPointer(std.BrushSettingPointer* pointer, uint flags)
        {
            NativeMemory.Free(pointer->Pointer);
            pointer->Pointer = null;
            FreeHolder(pointer, flags);
        }

        internal static mipl.BrushSetting* GetBrushSetting(std.BrushSettingPointerBase* pointer)
        {
            return pointer == null ? null : pointer->Pointer;
        }

        internal static void DeleteLayerPointer(std.LayerPointer* pointer, uint flags)
        {
            FreeImage((mipl.NativeImageBase*)pointer->Pointer);
            pointer->Pointer = null;
            FreeHolder(pointer, flags);
        }

        #endregion

        #region Images and masks

        internal static int GetImageWidth(mipl.NativeImageBase* image)
        {
            return image->Width;
        }

        internal static int GetImageHeight(mipl.NativeImageBase* image)
        {
            return image->Height;
        }

        internal static ulong GetImageArea(mipl.NativeImageBase* image)
        {
            return (ulong)image->Width * (ulong)image->Height;
        }

        internal static ulong GetImageBytesCount(mipl.NativeImageBase* image)
        {
            return image->DataSize;
        }

        internal static double GetImageSizeInMBytes(mipl.NativeImageBase* image)
        {
            return image->DataSize / (1024.0 * 1024.0);
        }

        internal static void SetMaskFilled(mipl.MaskImage* mask)
        {
            SetMaskFillWith(mask, 1f);
        }

        internal static void SetMaskEmpty(mipl.MaskImage* mask)
        {
            SetMaskFillWith(mask, 0f);
        }

        internal static void SetMaskFillWith(mipl.MaskImage* mask, float value)
        {
            Values((mipl.NativeImageBase*)mask).Fill(value);
        }

        /// <summary>
        /// Each value v becomes 1 - v.
        /// </summary>
        internal static void InvertMask(mipl.MaskImage* mask)
        {
            Span<float> values = Values((mipl.NativeImageBase*)mask);
            for (int i = 0; i < values.Length; i++)
                values[i] = 1f - values[i];
        }

        /// <summary>
        /// Counts the pixels whose channels are all 0.
        /// </summary>
        internal static ulong GetZeroPixelsCount(mipl.MaskImage* mask)
        {
            mipl.NativeImageBase* image = (mipl.NativeImageBase*)mask;
            Span<float> values = Values(image);
            ulong count = 0;
            for (int pixel = 0; pixel < values.Length; pixel += image->Channels)
            {
                if (!values.Slice(pixel, image->Channels).ContainsAnyExcept(0f))
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Writes a rendered image as the file its path's extension names (see ImageFileWriter).
        /// </summary>
        internal static void WriteImageFile(string path, int width, int height, float[] pixels, int quality, int bitDepth, Common.ImageProcessing.Primitives.ImageOrientationEnum orientation, string software)
        {
            ImageFileWriter.Write(path, width, height, pixels, quality, bitDepth, orientation, software);
        }

        /// <summary>
        /// The mask as one byte a pixel (the value clamped to 0..1, times 255, rounded), row by
        /// row, in a zlib stream.
        /// </summary>
        internal static byte[] CompressMaskData(mipl.MaskImage* mask)
        {
            Span<float> values = Values((mipl.NativeImageBase*)mask);
            byte[] bytes = new byte[values.Length];
            for (int i = 0; i < values.Length; i++)
                bytes[i] = (byte)MathF.Round(Math.Clamp(values[i], 0f, 1f) * 255f);

            using var output = new MemoryStream();
            using (var zlib = new ZLibStream(output, CompressionLevel.Optimal, leaveOpen: true))
                zlib.Write(bytes, 0, bytes.Length);

            return output.ToArray();
        }

        #endregion

        #region Brush controller

        internal static void BrushControllerSetFill(mipl.BrushController* controller)
        {
            SetMaskFilled(controller->Mask);
        }

        internal static void BrushControllerInvert(mipl.BrushController* controller)
        {
            InvertMask(controller->Mask);
        }

        internal static void BrushControllerClear(mipl.BrushController* controller)
        {
            SetMaskEmpty(controller->Mask);
        }

        /// <summary>
        /// Keeps a copy of the current mask as the saved mask, replacing the earlier copy.
        /// </summary>
        internal static void BrushControllerSaveImageMask(mipl.BrushController* controller)
        {
            FreeImage((mipl.NativeImageBase*)controller->SavedMask);
            controller->SavedMask = CopyMask(controller->Mask);
        }

        /// <summary>
        /// A new mask pointer holding a copy of the whole current mask, or null when the
        /// controller has no mask.
        /// </summary>
        internal static std.MaskImagePointer* BrushControllerGetFullMask(mipl.BrushController* controller)
        {
            if (controller == null || controller->Mask == null)
                return null;

            std.MaskImagePointer* pointer = Alloc<std.MaskImagePointer>();
            pointer->Pointer = CopyMask(controller->Mask);
            return pointer;
        }

        internal static void SetBrushMode(mipl.BaseBrushController* controller, mipl.BrushMode mode)
        {
            controller->Mode = mode;
        }

        internal static mipl.BrushMode GetBrushMode(mipl.BaseBrushController* controller)
        {
            return controller->Mode;
        }

        #endregion

        #region Memory

        /// <summary>
        /// Frees an image's pixels and the image. Null is ignored.
        /// </summary>
        internal static void FreeImage(mipl.NativeImageBase* image)
        {
            if (image == null)
                return;

            NativeMemory.Free(image->Data);
            NativeMemory.Free(image);
        }

        private static T* Alloc<T>() where T : unmanaged
        {
            return (T*)NativeMemory.AllocZeroed((nuint)sizeof(T));
        }

        private static void FreeHolder(void* holder, uint flags)
        {
            if ((flags & 1u) != 0)
                NativeMemory.Free(holder);
        }

        private static void InitImage(mipl.NativeImageBase* image, int width, int height, int channels)
        {
            ArgumentOutOfRangeException.ThrowIfNegative(width);
            ArgumentOutOfRangeException.ThrowIfNegative(height);
            nuint count = (nuint)width * (nuint)height * (nuint)channels;
            image->Width = width;
            image->Height = height;
            image->Channels = channels;
            image->DataSize = count * sizeof(float);
            image->Data = (float*)NativeMemory.AllocZeroed(count, sizeof(float));
        }

        private static mipl.MaskImage* NewMask(int width, int height)
        {
            mipl.MaskImage* mask = Alloc<mipl.MaskImage>();
            InitImage(&mask->Image, width, height, 1);
            return mask;
        }

        private static mipl.NativeImage* NewImage(int width, int height)
        {
            mipl.NativeImage* image = Alloc<mipl.NativeImage>();
            InitImage(&image->Image, width, height, 3);
            return image;
        }

        private static mipl.MaskImage* CopyMask(mipl.MaskImage* source)
        {
            mipl.MaskImage* copy = NewMask(source->Image.Width, source->Image.Height);
            Values(&source->Image).CopyTo(Values(&copy->Image));
            return copy;
        }

        private static Span<float> Values(mipl.NativeImageBase* image)
        {
            return new Span<float>(image->Data, checked((int)(image->DataSize / sizeof(float))));
        }

        private static byte* CopyBytes(ReadOnlySpan<byte> bytes)
        {
            byte* data = (byte*)NativeMemory.Alloc((nuint)bytes.Length);
            bytes.CopyTo(new Span<byte>(data, bytes.Length));
            return data;
        }

        #endregion
    }
}
