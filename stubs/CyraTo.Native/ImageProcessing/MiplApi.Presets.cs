// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Primitives;
using Newtonsoft.Json;

namespace ImageProcessing
{
    internal sealed unsafe partial class MiplApi
    {
        /// <summary>
        /// The file in a preset's folder that holds the preset.
        /// </summary>
        internal const string PresetFileName = "preset.json";

        #region Presets

        /// <summary>
        /// Applies the preset to the base layer from white: every parameter of its edits starts
        /// from its default, so presets do not add up; then each of the preset's tools that is not
        /// locked sets its parameters (an edit of the tool is made when the layer has none), each
        /// moved from its default towards the preset's value by the amount. The preset is then
        /// the image's (GetPresetInfo) until something else changes.
        /// </summary>
        public void ApplyWhitePreset(PresetSettings settings, IEnumerable<string> lockedTools)
        {
            GetBaseLayer();
            PresetFile preset = ReadPreset(settings);
            Call(_callbacks.PresetApplyingStatus, (int)ProcessingStatusEnum.Processing);
            ApplyPreset(_state, preset, settings.Amount, new HashSet<string>(lockedTools ?? Enumerable.Empty<string>()));
            _presetBaseline = SerializeState(_state);
            Call(_callbacks.PresetApplyingStatus, (int)ProcessingStatusEnum.Finished);
        }

        /// <summary>
        /// Stores the base layer's enabled edits that are not at their defaults as a new preset:
        /// a folder named by the preset's uuid, in the folder given, holding the preset file. The
        /// preset callback names the uuid and that folder.
        /// </summary>
        public void CreatePreset(SavePresetSettings settings)
        {
            ArgumentNullException.ThrowIfNull(settings);
            ArgumentException.ThrowIfNullOrEmpty(settings.FolderPath, nameof(settings));
            ArgumentException.ThrowIfNullOrEmpty(settings.Name, nameof(settings));
            EngineLayer baseLayer = GetBaseLayer();
            PresetFile preset = new PresetFile
            {
                Name = settings.Name,
                Uuid = Guid.NewGuid().ToString(),
                Edits = baseLayer.Edits
                    .Where(edit => edit.IsEnabled && !edit.IsReseted)
                    .Select(edit => new PresetEdit
                    {
                        Tool = edit.Name,
                        Effects = edit.Effects
                            .Select(effect => new PresetEffect { Name = effect.Name, Parameters = effect.Parameters.ToDictionary(parameter => parameter.Name, parameter => parameter.Value) })
                            .ToList()
                    })
                    .ToList()
            };
            string folder = preset.Uuid;
            string directory = Directory.CreateDirectory(Path.Combine(settings.FolderPath, folder)).FullName;
            File.WriteAllText(Path.Combine(directory, PresetFileName), JsonConvert.SerializeObject(preset, Formatting.Indented));

            IntPtr uuid = Marshal.StringToCoTaskMemUTF8(preset.Uuid);
            IntPtr folderName = Marshal.StringToCoTaskMemUTF8(folder);
            try
            {
                mipl.PresetInfo info = new mipl.PresetInfo { Uuid = (sbyte*)uuid, Amount = 1f, Folder = (sbyte*)folderName };
                Call(_callbacks.PresetCreated, &info);
            }
            finally
            {
                Marshal.FreeCoTaskMem(uuid);
                Marshal.FreeCoTaskMem(folderName);
            }
        }

        /// <summary>
        /// The preset applied (as ApplyWhitePreset does, leaving out the locked tools) to a copy
        /// of the image as it is, rendered whole within the size at the crop angle; the image
        /// itself does not change.
        /// </summary>
        public RenderedImage RenderPresetPreview(PresetSettings settings, IntSize size, double cropAngle)
        {
            EngineLayer baseLayer = GetBaseLayer();
            if (size.IsEmpty)
                throw new ArgumentOutOfRangeException(nameof(size), $"A preview of {size.Width}x{size.Height} is empty.");

            PresetFile preset = ReadPreset(settings);
            EngineState state = _state.Clone();
            ApplyPreset(state, preset, settings.Amount, _lockedTools);
            IntRect whole = GetShownRect(state);
            return Render(state, whole, Fit(whole.Size, size), cropAngle, IsTransparentBackground);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The preset at the path: its file, or the folder that holds it.
        /// </summary>
        private static PresetFile ReadPreset(PresetSettings settings)
        {
            ArgumentNullException.ThrowIfNull(settings);
            ArgumentException.ThrowIfNullOrEmpty(settings.Path, nameof(settings));
            string path = Directory.Exists(settings.Path) ? Path.Combine(settings.Path, PresetFileName) : settings.Path;
            if (!File.Exists(path))
                throw new FileNotFoundException($"There is no preset at '{settings.Path}'.", path);

            PresetFile preset = JsonConvert.DeserializeObject<PresetFile>(File.ReadAllText(path));
            if (string.IsNullOrEmpty(preset?.Uuid))
                throw new InvalidDataException($"'{path}' is not a preset: it has no uuid.");

            return preset;
        }

        private void ApplyPreset(EngineState state, PresetFile preset, float amount, ISet<string> lockedTools)
        {
            EngineLayer baseLayer = state.Layers.FirstOrDefault(layer => layer.IsBase) ?? throw new InvalidOperationException("No image is loaded.");
            foreach (EngineParameter parameter in baseLayer.Edits.SelectMany(edit => edit.Effects).SelectMany(effect => effect.Parameters))
                parameter.Value = parameter.DefaultValue;

            foreach (PresetEdit presetEdit in preset.Edits ?? Enumerable.Empty<PresetEdit>())
            {
                if (presetEdit?.Tool == null || lockedTools.Contains(presetEdit.Tool))
                    continue;

                EngineEdit edit = baseLayer.Edits.LastOrDefault(candidate => candidate.Name == presetEdit.Tool);
                if (edit == null)
                {
                    edit = NewEdit(new ToolDescription(presetEdit.Tool, presetEdit.Effects.Select(effect => effect.Name)));
                    edit.Id = NewId("edit");
                    baseLayer.Edits.Add(edit);
                }

                foreach (PresetEffect presetEffect in presetEdit.Effects)
                {
                    EngineEffect effect = edit.Effects.FirstOrDefault(candidate => candidate.Name == presetEffect.Name);
                    foreach (EngineParameter parameter in effect?.Parameters ?? Enumerable.Empty<EngineParameter>())
                    {
                        if (presetEffect.Parameters.TryGetValue(parameter.Name, out float value))
                            parameter.Value = parameter.DefaultValue + (value - parameter.DefaultValue) * amount;
                    }
                }
            }

            state.PresetUuid = preset.Uuid;
            state.PresetAmount = amount;
        }

        #endregion
    }
}
