// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Base.Parameters;
using Common.ImageProcessing.Primitives;
using CyraTo;
using CyraTo.Custom;

namespace ImageProcessing
{
    internal sealed unsafe partial class MiplApi
    {
        private readonly Dictionary<string, StoredEdit> _storedEdits = new Dictionary<string, StoredEdit>();
        private readonly Dictionary<string, StoredEditCollection> _storedEditCollections = new Dictionary<string, StoredEditCollection>();

        private sealed record StoredEdit(string LayerId, EngineEdit Edit, bool IsFull);

        private sealed record StoredEditCollection(string LayerId, List<EngineEdit> Edits, string CurrentEditId);

        #region Edits

        /// <summary>
        /// Applies the tool to the layer as a new edit, which becomes the current one. Each of the
        /// tool's effects gets the parameters the engine's effect catalogue lists for it, at their
        /// defaults; an effect the catalogue does not know has none.
        /// </summary>
        public EditInfo CreateEdit(string layerId, ToolDescription toolDescription)
        {
            ArgumentNullException.ThrowIfNull(toolDescription);
            EngineLayer layer = FindLayer(layerId);
            EngineEdit edit = AddEdit(layer, toolDescription);
            ReportTool(layerId, c => c.AddEdit, edit.Name);
            return ToEditInfo(layer, edit);
        }

        public IReadOnlyCollection<EditInfo> GetEdits(string layerId)
        {
            EngineLayer layer = FindLayer(layerId);
            return layer.Edits.Select(edit => ToEditInfo(layer, edit)).ToList();
        }

        public EditInfo GetCurrentEdit(string layerId)
        {
            EngineLayer layer = FindLayer(layerId);
            return ToEditInfo(layer, GetCurrentEdit(layer));
        }

        /// <summary>
        /// Makes the edit the layer's current one; an empty id leaves the layer with none.
        /// </summary>
        public void SetCurrentEdit(string layerId, string editId)
        {
            EngineLayer layer = FindLayer(layerId);
            layer.CurrentEditId = string.IsNullOrEmpty(editId) ? null : FindEdit(layer, editId).Id;
            ReportStatus(layerId, c => c.SetEdit, (int)ProcessingStatusEnum.Finished);
        }

        /// <summary>
        /// Takes the current edit off the layer; ResurrectAndApplyEdit can put it back. The last
        /// remaining edit becomes current.
        /// </summary>
        public void RemoveCurrentEdit(string layerId)
        {
            EngineLayer layer = FindLayer(layerId);
            EngineEdit edit = GetCurrentEdit(layer);
            layer.Edits.Remove(edit);
            layer.RemovedEdits.Add(edit);
            layer.CurrentEditId = layer.Edits.LastOrDefault()?.Id;
        }

        public void ResurrectAndApplyEdit(string layerId, string editId)
        {
            EngineLayer layer = FindLayer(layerId);
            EngineEdit edit = layer.RemovedEdits.FirstOrDefault(removed => removed.Id == editId)
                ?? throw new ArgumentException($"Layer '{layerId}' has removed no edit '{editId}'.", nameof(editId));
            layer.RemovedEdits.Remove(edit);
            layer.Edits.Add(edit);
            layer.CurrentEditId = edit.Id;
        }

        /// <summary>
        /// Drops the disabled edits and the removed ones for good.
        /// </summary>
        public void RemoveInactiveEdits(string layerId)
        {
            EngineLayer layer = FindLayer(layerId);
            layer.Edits.RemoveAll(edit => !edit.IsEnabled);
            layer.RemovedEdits.Clear();
            if (layer.CurrentEditId != null && layer.Edits.All(edit => edit.Id != layer.CurrentEditId))
                layer.CurrentEditId = layer.Edits.LastOrDefault()?.Id;
        }

        public void ResetCurrentEdit(string layerId) => ResetEdit(FindLayer(layerId), GetCurrentEdit(FindLayer(layerId)));

        public void ResetEdit(string layerId, string editId) => ResetEdit(FindLayer(layerId), FindEdit(FindLayer(layerId), editId));

        public void EnableCurrentEdit(string layerId) => GetCurrentEdit(FindLayer(layerId)).IsEnabled = true;

        public void DisableCurrentEdit(string layerId) => GetCurrentEdit(FindLayer(layerId)).IsEnabled = false;

        public void EnableEdit(string layerId, string editId) => FindEdit(FindLayer(layerId), editId).IsEnabled = true;

        public void DisableEdit(string layerId, string editId) => FindEdit(FindLayer(layerId), editId).IsEnabled = false;

        public bool GetIsEditHasMask(string layerId, string editId) => FindEdit(FindLayer(layerId), editId).HasMask;

        public bool GetEditHasDefaultParameters(string layerId, string editId) => FindEdit(FindLayer(layerId), editId).IsReseted;

        /// <summary>
        /// Removes every edit of the layer (they can come back with RestoreEditCollection).
        /// </summary>
        public void ResetEditCollection(string layerId)
        {
            EngineLayer layer = FindLayer(layerId);
            layer.Edits.Clear();
            layer.CurrentEditId = null;
            ReportEvent(layerId, c => c.ResetEditCollection);
        }

        public string StoreEditCollection(string layerId)
        {
            EngineLayer layer = FindLayer(layerId);
            string id = NewId("edits");
            _storedEditCollections[id] = new StoredEditCollection(layerId, layer.Edits.Select(edit => edit.Clone()).ToList(), layer.CurrentEditId);
            return id;
        }

        public void RestoreEditCollection(string layerId, string editCollectionId)
        {
            EngineLayer layer = FindLayer(layerId);
            if (editCollectionId == null || !_storedEditCollections.TryGetValue(editCollectionId, out StoredEditCollection stored) || stored.LayerId != layerId)
                throw new ArgumentException($"The engine holds no edits '{editCollectionId}' of layer '{layerId}'.", nameof(editCollectionId));

            layer.Edits = stored.Edits.Select(edit => edit.Clone()).ToList();
            layer.CurrentEditId = stored.CurrentEditId;
            ReportEvent(layerId, c => c.RestoreEditCollection);
        }

        /// <summary>
        /// Keeps a copy of the edit's parameters (StoreEdit) or of its parameters and masks
        /// (StoreEditFully).
        /// </summary>
        public string StoreEdit(string layerId, string editId) => StoreEdit(layerId, editId, isFull: false);

        public string StoreEditFully(string layerId, string editId) => StoreEdit(layerId, editId, isFull: true);

        public string StoreCurrentEdit(string layerId) => StoreEdit(layerId, GetCurrentEdit(FindLayer(layerId)).Id, isFull: false);

        /// <summary>
        /// Puts a stored copy back into the edit; false when the engine holds no such copy of it.
        /// </summary>
        public bool RestoreEdit(string layerId, string editId, string stateId) => RestoreEdit(layerId, editId, stateId, isFull: false);

        public bool RestoreEditFully(string layerId, string editId, string stateId) => RestoreEdit(layerId, editId, stateId, isFull: true);

        private string StoreEdit(string layerId, string editId, bool isFull)
        {
            EngineEdit edit = FindEdit(FindLayer(layerId), editId);
            string id = NewId("editstate");
            _storedEdits[id] = new StoredEdit(layerId, edit.Clone(), isFull);
            return id;
        }

        private bool RestoreEdit(string layerId, string editId, string stateId, bool isFull)
        {
            EngineEdit edit = FindEdit(FindLayer(layerId), editId);
            if (stateId == null || !_storedEdits.TryGetValue(stateId, out StoredEdit stored) || stored.LayerId != layerId || stored.Edit.Id != editId
                || (isFull && !stored.IsFull))
                return false;

            edit.Effects = stored.Edit.Effects.Select(effect => effect.Clone()).ToList();
            if (isFull)
            {
                edit.Mask = (float[])stored.Edit.Mask?.Clone();
                edit.EffectMasks = stored.Edit.EffectMasks.ToDictionary(pair => pair.Key, pair => (float[])pair.Value.Clone());
            }

            return true;
        }

        #endregion

        #region Parameters

        /// <summary>
        /// Sets one parameter of one effect of the edit, reports the edit's tool as rendered and
        /// renders the view again. The edit must have that effect and parameter.
        /// </summary>
        public void SetEffectParameter(string layerId, string editId, string effectName, string paramName, float value, object optionalData)
        {
            EngineLayer layer = FindLayer(layerId);
            EngineEdit edit = FindEdit(layer, editId);
            EngineParameter parameter = FindParameter(edit, effectName, paramName);
            parameter.Value = value;
            parameter.OptionalData = optionalData;
            ReportTool(layerId, c => c.ToolRender, edit.Name);
            RenderAgain();
        }

        /// <summary>
        /// Sets several parameters (effect, parameter, value) at once; none is set unless all
        /// exist.
        /// </summary>
        public void SetEffectParameters(string layerId, string editId, List<Tuple<string, string, float>> parameters)
        {
            ArgumentNullException.ThrowIfNull(parameters);
            EngineLayer layer = FindLayer(layerId);
            EngineEdit edit = FindEdit(layer, editId);
            List<(EngineParameter Parameter, float Value)> found = parameters.Select(item => (FindParameter(edit, item.Item1, item.Item2), item.Item3)).ToList();
            foreach ((EngineParameter parameter, float value) in found)
                parameter.Value = value;

            ReportTool(layerId, c => c.ToolRender, edit.Name);
            RenderAgain();
        }

        /// <summary>
        /// The current edit's parameters by effect; empty when the layer has no current edit.
        /// </summary>
        public Dictionary<string, List<IParameter>> GetParameters(string layerId)
        {
            EngineLayer layer = FindLayer(layerId);
            EngineEdit edit = layer.Edits.FirstOrDefault(candidate => candidate.Id == layer.CurrentEditId);
            return edit == null ? new Dictionary<string, List<IParameter>>() : ToParameters(edit);
        }

        public Dictionary<string, List<IParameter>> GetEditParameters(string layerId, string editId) => ToParameters(FindEdit(FindLayer(layerId), editId));

        /// <summary>
        /// The parameters of the layer's edit made with the tool, or the tool's defaults when the
        /// layer has no such edit.
        /// </summary>
        public Dictionary<string, List<IParameter>> GetToolParameters(string layerId, ToolDescription toolDescription)
        {
            ArgumentNullException.ThrowIfNull(toolDescription);
            EngineLayer layer = FindLayer(layerId);
            EngineEdit edit = layer.Edits.LastOrDefault(candidate => candidate.Name == toolDescription.Name) ?? NewEdit(toolDescription);
            return ToParameters(edit);
        }

        /// <summary>
        /// The parameters of every edit of the layer, in edit order.
        /// </summary>
        public List<Dictionary<string, List<IParameter>>> GetLayerParameters(string layerId)
        {
            return FindLayer(layerId).Edits.Select(ToParameters).ToList();
        }

        /// <summary>
        /// Sets the edits' parameters from a list in edit order, as GetLayerParameters gives it;
        /// parameters the edits do not have are skipped.
        /// </summary>
        public void SetLayerParameters(string layerId, List<Dictionary<string, List<IParameter>>> parameters)
        {
            ArgumentNullException.ThrowIfNull(parameters);
            EngineLayer layer = FindLayer(layerId);
            foreach ((EngineEdit edit, Dictionary<string, List<IParameter>> editParameters) in layer.Edits.Zip(parameters))
            {
                foreach (EngineEffect effect in edit.Effects)
                {
                    if (editParameters == null || !editParameters.TryGetValue(effect.Name, out List<IParameter> values))
                        continue;

                    foreach (EngineParameter parameter in effect.Parameters)
                    {
                        IParameter value = values.FirstOrDefault(candidate => candidate.GetName() == parameter.Name);
                        if (value != null)
                        {
                            parameter.Value = value.GetValue();
                            parameter.OptionalData = value.GetOptionalData();
                        }
                    }
                }
            }
        }

        public void SetLayerParametersToDefault(string layerId)
        {
            foreach (EngineEdit edit in FindLayer(layerId).Edits)
            {
                foreach (EngineParameter parameter in edit.Effects.SelectMany(effect => effect.Parameters))
                    parameter.Value = parameter.DefaultValue;
            }
        }

        #endregion

        #region Helpers

        private EngineEdit AddEdit(EngineLayer layer, ToolDescription toolDescription)
        {
            EngineEdit edit = NewEdit(toolDescription);
            edit.Id = NewId("edit");
            layer.Edits.Add(edit);
            layer.CurrentEditId = edit.Id;
            return edit;
        }

        private static EngineEdit NewEdit(ToolDescription toolDescription)
        {
            EngineEdit edit = new EngineEdit { Name = toolDescription.Name };
            foreach (string effectName in toolDescription.Effects)
            {
                MiplEffect effect = NativeMethods.MakeEffectWithID(effectName, 0);
                edit.Effects.Add(new EngineEffect
                {
                    Name = effectName,
                    Parameters = effect?.GetDefaultParameters()
                        .Select(parameter => new EngineParameter
                        {
                            Name = parameter.GetName(),
                            Value = parameter.GetDefaultValue(),
                            DefaultValue = parameter.GetDefaultValue(),
                            OptionalData = effect.OptionalData.TryGetValue(parameter.GetName(), out object data) ? data : null
                        })
                        .ToList() ?? new List<EngineParameter>()
                });
            }

            return edit;
        }

        private static void ResetEdit(EngineLayer layer, EngineEdit edit)
        {
            foreach (EngineParameter parameter in edit.Effects.SelectMany(effect => effect.Parameters))
                parameter.Value = parameter.DefaultValue;

            edit.Mask = null;
            edit.EffectMasks.Clear();
            // What the edit erased or cloned goes from the layer's pixels.
            layer.Image = WithChange(layer.Image, edit.PixelChange, -1);
            edit.PixelChange = null;
        }

        private static EngineEdit FindEdit(EngineLayer layer, string editId)
        {
            return layer.Edits.FirstOrDefault(edit => edit.Id == editId)
                ?? throw new ArgumentException($"Layer '{layer.Id}' has no edit '{editId}'.", nameof(editId));
        }

        private static EngineEdit GetCurrentEdit(EngineLayer layer)
        {
            return layer.Edits.FirstOrDefault(edit => edit.Id == layer.CurrentEditId)
                ?? throw new InvalidOperationException($"Layer '{layer.Id}' has no current edit.");
        }

        private static EngineParameter FindParameter(EngineEdit edit, string effectName, string paramName)
        {
            EngineEffect effect = edit.Effects.FirstOrDefault(candidate => candidate.Name == effectName)
                ?? throw new ArgumentException($"Edit '{edit.Name}' has no effect '{effectName}'.", nameof(effectName));
            return effect.Parameters.FirstOrDefault(candidate => candidate.Name == paramName)
                ?? throw new ArgumentException($"Effect '{effectName}' has no parameter '{paramName}'.", nameof(paramName));
        }

        private EditInfo ToEditInfo(EngineLayer layer, EngineEdit edit)
        {
            List<PrettyName> prettyNames = edit.Effects.Select(effect => new PrettyName(effect.Name, edit.Name)).ToList();
            return new EditInfo(edit.Id, edit.Name, edit.Id == layer.CurrentEditId, edit.IsReseted, prettyNames, edit.HasMask, _lockedTools.Contains(edit.Name));
        }

        private static Dictionary<string, List<IParameter>> ToParameters(EngineEdit edit)
        {
            return edit.Effects.ToDictionary(
                effect => effect.Name,
                effect => effect.Parameters.Select(parameter => (IParameter)new Parameter(parameter.Name, parameter.Value, parameter.DefaultValue, parameter.OptionalData)).ToList());
        }

        /// <summary>
        /// Tells the layer's listener that a tool finished: its name goes as UTF-8, valid only
        /// during the call.
        /// </summary>
        private void ReportTool(string layerId, Func<mipl.LayerCallbacks, IntPtr> callback, string toolName)
        {
            if (!_layerCallbacks.TryGetValue(layerId, out mipl.LayerCallbacks callbacks))
                return;

            IntPtr name = Marshal.StringToCoTaskMemUTF8(toolName ?? string.Empty);
            try
            {
                std.NativeToolRender render = new std.NativeToolRender { ToolName = (sbyte*)name };
                Call(callback(callbacks), (int)ProcessingStatusEnum.Finished, &render);
            }
            finally
            {
                Marshal.FreeCoTaskMem(name);
            }
        }

        private void ReportStatus(string layerId, Func<mipl.LayerCallbacks, IntPtr> callback, int status)
        {
            if (_layerCallbacks.TryGetValue(layerId, out mipl.LayerCallbacks callbacks))
                Call(callback(callbacks), status);
        }

        private void ReportEvent(string layerId, Func<mipl.LayerCallbacks, IntPtr> callback)
        {
            if (_layerCallbacks.TryGetValue(layerId, out mipl.LayerCallbacks callbacks))
                Call(callback(callbacks));
        }

        #endregion
    }
}
