// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Primitives;
using CyraTo;
using Newtonsoft.Json;

namespace ImageProcessing
{
    /// <summary>
    /// The engine composer of one image, as Composer and Layer call it. The stand-in keeps
    /// everything in memory: layers, their edits and effect parameters, masks, and the states
    /// stored of them under ids it hands out. Pixels are managed float buffers and the pixel work
    /// is plain. The engine reports back through the function pointers it was given, with the
    /// native arguments, as the native engine does.
    /// </summary>
    internal sealed unsafe partial class MiplApi : IDisposable
    {
        private static readonly string[] RawExtensions = { ".dng", ".cr2", ".cr3", ".nef", ".arw", ".raf", ".orf", ".rw2", ".pef", ".srw" };

        private readonly Dictionary<string, EngineState> _storedStates = new Dictionary<string, EngineState>();
        private readonly Dictionary<string, mipl.LayerCallbacks> _layerCallbacks = new Dictionary<string, mipl.LayerCallbacks>();
        private readonly HashSet<string> _lockedTools = new HashSet<string>();
        private EngineState _state = new EngineState();
        private EngineState _originalState;
        private mipl.ComposerCallbacks _callbacks;
        private mipl.Composer* _miplComposer;
        private long _nextId;
        private int _setupDepth;
        private bool _dumpPending;
        private bool _skipDump;
        private bool _isShutDown;
        private string _presetBaseline;

        public MiplApi(string imagePath, string templatesFolderPath, IEnumerable<ToolDescription> activeTools, IEnumerable<ToolDescription> adjustmentLayerTools,
            IEnumerable<IEnumerable<ToolDescription>> peopleLayersTools, string imageGuid, bool isExportComposer)
        {
            ImagePath = imagePath;
            TemplatesFolderPath = templatesFolderPath;
            ImageGuid = imageGuid;
            IsExportComposer = isExportComposer;
            ActiveTools = activeTools?.ToList() ?? new List<ToolDescription>();
            AdjustmentLayerTools = adjustmentLayerTools?.ToList() ?? new List<ToolDescription>();
            PeopleLayersTools = peopleLayersTools?.Select(tools => (IReadOnlyList<ToolDescription>)(tools?.ToList() ?? new List<ToolDescription>())).ToList()
                ?? new List<IReadOnlyList<ToolDescription>>();
            _miplComposer = (mipl.Composer*)NativeMemory.AllocZeroed((nuint)sizeof(mipl.Composer));
        }

        /// <summary>
        /// The image the composer is for, the folder of the editor's templates and the editor's id
        /// of the image.
        /// </summary>
        public string ImagePath { get; }

        public string TemplatesFolderPath { get; }

        public string ImageGuid { get; }

        /// <summary>
        /// An export-only composer keeps no history, so it never dumps its state.
        /// </summary>
        public bool IsExportComposer { get; }

        /// <summary>
        /// The tools the editor offers on image layers, on adjustment layers and on each kind of
        /// people layer.
        /// </summary>
        public IReadOnlyList<ToolDescription> ActiveTools { get; }

        public IReadOnlyList<ToolDescription> AdjustmentLayerTools { get; }

        public IReadOnlyList<IReadOnlyList<ToolDescription>> PeopleLayersTools { get; }

        /// <summary>
        /// The engine's own id of the image, new for each composer.
        /// </summary>
        public string ImageId { get; } = Guid.NewGuid().ToString("N");

        /// <summary>
        /// Where the composer's engine reports back; replaces any earlier set.
        /// </summary>
        public void SetCallbacks(mipl.ComposerCallbacks callbacks)
        {
            _callbacks = callbacks;
        }

        /// <summary>
        /// Where the engine reports back about one layer; a later wrapper of the same layer
        /// replaces the earlier one's.
        /// </summary>
        public void SetLayerCallbacks(string layerId, mipl.LayerCallbacks callbacks)
        {
            _layerCallbacks[layerId] = callbacks;
        }

        public mipl.Composer* GetMiplComposer()
        {
            return _miplComposer;
        }

        #region Loading

        /// <summary>
        /// Reads the image the composer was made for into the base layer, with an edit of each
        /// active tool at its defaults, then loads the saved state, if any, over it (the state
        /// keeps its own edits). An image the engine cannot read leaves the composer without
        /// layers. The original state (for ResetState) is the image without the saved state. The
        /// locked tools are set when given, else kept (none for a new composer).
        /// </summary>
        public void LoadImage(StateSettings stateSettings, IEnumerable<string> lockedTools, bool skipDump)
        {
            EnsureRunning();
            _skipDump = skipDump;
            _state = new EngineState();
            EngineImage image = ReadImage(ImagePath);
            if (image == null)
                return;

            EngineLayer baseLayer = NewLayer(Path.GetFileName(ImagePath), ImagePath, image, ScaleMode.AspectFit);
            baseLayer.IsBase = true;
            foreach (ToolDescription tool in ActiveTools)
                AddEdit(baseLayer, tool);

            _state.Layers.Add(baseLayer);
            UpdateNativeComposer();
            _originalState = _state.Clone();
            if (!string.IsNullOrEmpty(stateSettings?.State))
                LoadState(stateSettings.State);

            if (lockedTools != null)
                SetLockedPaidTools(lockedTools);
            RenderAgain();
        }

        /// <summary>
        /// Decodes a binary Netpbm image (P5 grey or P6 colour, 8 or 16 bits a sample), the one
        /// format the stand-in engine reads. Null for a missing or unreadable file.
        /// </summary>
        internal static EngineImage ReadImage(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;

            byte[] bytes = File.ReadAllBytes(path);
            int position = 0;
            string magic = ReadToken(bytes, ref position);
            if (magic != "P5" && magic != "P6")
                return null;

            if (!int.TryParse(ReadToken(bytes, ref position), out int width) || !int.TryParse(ReadToken(bytes, ref position), out int height)
                || !int.TryParse(ReadToken(bytes, ref position), out int maxValue) || width <= 0 || height <= 0 || maxValue <= 0 || maxValue > 65535)
                return null;

            position++;
            int channels = magic == "P6" ? 3 : 1;
            int sampleBytes = maxValue > 255 ? 2 : 1;
            long samples = (long)width * height * channels;
            if (bytes.Length - position < samples * sampleBytes)
                return null;

            float[] pixels = new float[(long)width * height * 3];
            for (long pixel = 0; pixel < (long)width * height; pixel++)
            {
                for (int channel = 0; channel < 3; channel++)
                {
                    long sample = pixel * channels + (channels == 3 ? channel : 0);
                    int offset = position + (int)(sample * sampleBytes);
                    int value = sampleBytes == 1 ? bytes[offset] : (bytes[offset] << 8) | bytes[offset + 1];
                    pixels[pixel * 3 + channel] = (float)value / maxValue;
                }
            }

            bool isRaw = RawExtensions.Contains(Path.GetExtension(path).ToLowerInvariant());
            return new EngineImage(width, height, pixels, isRaw);
        }

        private static string ReadToken(byte[] bytes, ref int position)
        {
            while (position < bytes.Length)
            {
                if (bytes[position] == '#')
                {
                    while (position < bytes.Length && bytes[position] != '\n')
                        position++;
                }
                else if (char.IsWhiteSpace((char)bytes[position]))
                {
                    position++;
                }
                else
                {
                    break;
                }
            }

            int start = position;
            while (position < bytes.Length && !char.IsWhiteSpace((char)bytes[position]) && bytes[position] != '#')
                position++;

            return Encoding.ASCII.GetString(bytes, start, position - start);
        }

        #endregion

        #region States

        /// <summary>
        /// Keeps a copy of the whole image state and returns its id.
        /// </summary>
        public string StoreState()
        {
            EnsureRunning();
            string id = NewId("state");
            _storedStates[id] = _state.Clone();
            return id;
        }

        /// <summary>
        /// Goes back to a stored state; the stored copy stays, so it can be restored again.
        /// </summary>
        public void RestoreState(string stateId)
        {
            EnsureRunning();
            if (stateId == null || !_storedStates.TryGetValue(stateId, out EngineState state))
                throw new ArgumentException($"The engine holds no state '{stateId}'.", nameof(stateId));

            _state = state.Clone();
            UpdateNativeComposer();
            Call(_callbacks.StateRestored, (int)ProcessingStatusEnum.Finished);
            RenderAgain();
        }

        /// <summary>
        /// Goes back to the image as it was loaded, before any saved state.
        /// </summary>
        public void ResetState()
        {
            EnsureRunning();
            if (_originalState == null)
                throw new InvalidOperationException("No image is loaded.");

            _state = _originalState.Clone();
            UpdateNativeComposer();
            Call(_callbacks.StateReseted);
            RenderAgain();
        }

        /// <summary>
        /// Reports the current state through the state callback, so it can be saved and loaded
        /// again (StateSettings). Between StartSetup and FinishSetup the dump waits for
        /// FinishSetup; a composer loaded with skipDump, an export-only one or one shut down does
        /// not dump.
        /// </summary>
        public void DumpState()
        {
            if (_skipDump || _isShutDown || IsExportComposer)
                return;

            if (_setupDepth > 0)
            {
                _dumpPending = true;
                return;
            }

            byte[] text = Encoding.UTF8.GetBytes(SerializeState(_state) + "\0");
            fixed (byte* state = text)
            {
                mipl.StateInfo info = new mipl.StateInfo { State = (sbyte*)state };
                Call(_callbacks.StateChanged, &info);
            }
        }

        public void StartSetup()
        {
            _setupDepth++;
        }

        public void FinishSetup()
        {
            if (_setupDepth == 0)
                throw new InvalidOperationException("FinishSetup without StartSetup.");

            _setupDepth--;
            if (_setupDepth == 0 && _dumpPending)
            {
                _dumpPending = false;
                DumpState();
            }
        }

        private static string SerializeState(EngineState state)
        {
            return JsonConvert.SerializeObject(state);
        }

        /// <summary>
        /// Loads a dumped state over the loaded image: the layers' pixels are read again from
        /// their paths, flipped as the state says, and changed as their edits erased or cloned.
        /// </summary>
        private void LoadState(string text)
        {
            EngineState state = JsonConvert.DeserializeObject<EngineState>(text)
                ?? throw new ArgumentException("The saved state is empty.");
            foreach (EngineLayer layer in state.Layers.Concat(state.RemovedLayers))
            {
                if (layer.IsAdjustment)
                    continue;

                EngineImage image = ReadImage(layer.ImagePath) ?? throw new InvalidDataException($"The saved state's layer image '{layer.ImagePath}' cannot be read.");
                if (layer.FlippedHorizontally)
                    image = Flip(image, horizontally: true);
                if (layer.FlippedVertically)
                    image = Flip(image, horizontally: false);
                layer.Image = layer.Edits.Aggregate(image, (worked, edit) => WithChange(worked, edit.PixelChange, 1));
            }

            foreach (string id in state.Layers.Concat(state.RemovedLayers).SelectMany(layer => new[] { layer.Id }.Concat(layer.Edits.Concat(layer.RemovedEdits).Select(edit => edit.Id))))
            {
                int dash = id.LastIndexOf('-');
                if (dash >= 0 && long.TryParse(id.AsSpan(dash + 1), out long number))
                    _nextId = Math.Max(_nextId, number);
            }

            _state = state;
            UpdateNativeComposer();
        }

        #endregion

        #region Presets

        public PresetInfo GetPresetInfo()
        {
            return new PresetInfo(_state.PresetUuid, _state.PresetAmount);
        }

        /// <summary>
        /// Marks the current state as made by the given preset.
        /// </summary>
        public void RestorePresetInfo(PresetInfo presetInfo)
        {
            _state.PresetUuid = presetInfo.Uuid;
            _state.PresetAmount = presetInfo.Amount;
            _presetBaseline = SerializeState(_state);
        }

        /// <summary>
        /// True when a preset is marked and nothing changed since it was.
        /// </summary>
        public bool HasOnlyPresetChanges()
        {
            return !string.IsNullOrEmpty(_state.PresetUuid) && _presetBaseline == SerializeState(_state);
        }

        #endregion

        #region Crop

        /// <summary>
        /// The crop the engine keeps is its angle (degrees clockwise) and the part of the image it
        /// keeps (empty for the whole image), part of the image's state.
        /// </summary>
        public double GetCropAngle()
        {
            EnsureRunning();
            return _state.CropAngle;
        }

        public void SetCropAngle(double angle)
        {
            EnsureRunning();
            if (!double.IsFinite(angle))
                throw new ArgumentOutOfRangeException(nameof(angle), angle, "The crop angle is not a number of degrees.");

            _state.CropAngle = angle;
        }

        public IntRect GetCropRect()
        {
            EnsureRunning();
            return _state.CropRect;
        }

        public void SetCropRect(IntRect rect)
        {
            EngineLayer baseLayer = GetBaseLayer();
            if (rect.Size.IsEmpty)
            {
                _state.CropRect = default;
                return;
            }

            if (rect.X < 0 || rect.Y < 0 || rect.X + rect.Width > baseLayer.Width || rect.Y + rect.Height > baseLayer.Height)
                throw new ArgumentOutOfRangeException(nameof(rect), $"({rect.X}, {rect.Y}, {rect.Width}x{rect.Height}) lies outside the {baseLayer.Width}x{baseLayer.Height} image.");

            _state.CropRect = rect;
        }

        /// <summary>
        /// The part of the image the state shows: its crop, or the whole base image.
        /// </summary>
        private static IntRect GetShownRect(EngineState state)
        {
            EngineLayer baseLayer = state.Layers.First(layer => layer.IsBase);
            return state.CropRect.Size.IsEmpty ? new IntRect(0, 0, baseLayer.Width, baseLayer.Height) : state.CropRect;
        }

        #endregion

        #region Settings

        public bool IsShowMask { get; private set; }

        public bool IsShowHotPixels { get; private set; }

        public bool IsShowColdPixels { get; private set; }

        public bool IsHighResolution { get; private set; } = true;

        public bool IsCompareBlindMode { get; private set; }

        public bool IsGeneratingDataWithoutCrop { get; private set; }

        public IntSize MaskPreviewSize { get; private set; }

        public string ColorProfile { get; private set; }

        public void SetShowMask(bool showMask) => IsShowMask = showMask;

        public void SetShowHotPixels(bool isShow) => IsShowHotPixels = isShow;

        public void SetShowColdPixels(bool isShow) => IsShowColdPixels = isShow;

        public void EnableHighResolution() => IsHighResolution = true;

        public void DisableHighResolution() => IsHighResolution = false;

        public void BeginCompareBlindMode() => IsCompareBlindMode = true;

        public void FinishCompareBlindMode() => IsCompareBlindMode = false;

        public void SetMaskPreviewSize(IntSize size) => MaskPreviewSize = size;

        public void SetColorProfile(string colorProfile) => ColorProfile = colorProfile;

        /// <summary>
        /// Locks the named tools: their edits report IsLocked. True when the set changed.
        /// </summary>
        public bool SetLockedPaidTools(IEnumerable<string> lockedTools)
        {
            HashSet<string> locked = new HashSet<string>(lockedTools ?? Enumerable.Empty<string>());
            if (locked.SetEquals(_lockedTools))
                return false;

            _lockedTools.Clear();
            _lockedTools.UnionWith(locked);
            return true;
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// The stand-in renders nothing in the background, so there is no render to cancel.
        /// </summary>
        public void CancelRender()
        {
        }

        /// <summary>
        /// Dumps the state once more, then stops the engine; later calls fail.
        /// </summary>
        public void ShutDown()
        {
            if (_isShutDown)
                return;

            _setupDepth = 0;
            DumpState();
            _isShutDown = true;
        }

        /// <summary>
        /// Stops the engine at once, without a last dump.
        /// </summary>
        public void ForceShutDown()
        {
            _isShutDown = true;
        }

        public void Dispose()
        {
            lock (_reporting)
                _isShutDown = true;
            if (_miplComposer != null)
            {
                NativeMemory.Free(_miplComposer);
                _miplComposer = null;
            }
        }

        private void EnsureRunning()
        {
            if (_isShutDown)
                throw new InvalidOperationException("The composer is shut down.");
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Preset previews are rendered off the editor's thread, so ids are counted atomically.
        /// </summary>
        private string NewId(string kind)
        {
            return $"{kind}-{Interlocked.Increment(ref _nextId)}";
        }

        private void UpdateNativeComposer()
        {
            EngineLayer baseLayer = _state.Layers.FirstOrDefault(layer => layer.IsBase);
            if (_miplComposer == null)
                return;

            _miplComposer->Width = baseLayer?.Width ?? 0;
            _miplComposer->Height = baseLayer?.Height ?? 0;
        }

        internal static bool IsMasked(float[] mask)
        {
            return mask != null && mask.Any(value => value != 0f);
        }

        private static void Call(IntPtr function)
        {
            if (function != IntPtr.Zero)
                ((delegate* unmanaged<void>)function)();
        }

        private static void Call(IntPtr function, int value)
        {
            if (function != IntPtr.Zero)
                ((delegate* unmanaged<int, void>)function)(value);
        }

        private static void Call(IntPtr function, bool value)
        {
            if (function != IntPtr.Zero)
                ((delegate* unmanaged<byte, void>)function)(value ? (byte)1 : (byte)0);
        }

        private static void Call(IntPtr function, void* data)
        {
            if (function != IntPtr.Zero)
                ((delegate* unmanaged<void*, void>)function)(data);
        }

        private static void Call(IntPtr function, int status, void* data)
        {
            if (function != IntPtr.Zero)
                ((delegate* unmanaged<int, void*, void>)function)(status, data);
        }

        private static void Call(IntPtr function, void* data, float x, float y)
        {
            if (function != IntPtr.Zero)
                ((delegate* unmanaged<void*, float, float, void>)function)(data, x, y);
        }

        /// <summary>
        /// Reports found objects through an AI masking callback.
        /// </summary>
        private static void CallWithObjects(IntPtr function, IReadOnlyCollection<AIMaskingObject> objects)
        {
            int[] values = objects.Select(value => (int)value).ToArray();
            fixed (int* items = values)
            {
                NativeAiMaskingResult result = new NativeAiMaskingResult { Count = values.Length, Objects = items };
                Call(function, &result);
            }
        }

        #endregion
    }
}
