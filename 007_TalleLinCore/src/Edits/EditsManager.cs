/*
 * Connects the edit panel to the image composer for one selected edit: SetEditModel stores the
 * edit and its layer, and the edit's Id then gates most other calls. Commands go to the composer
 * currently held in storage, or to its current layer, and do nothing when the Id is empty or no
 * composer or layer exists. GetFilterFromEdit works in the other direction: it creates a filter
 * DTO from the factory and fills its effects with the values, defaults and optional data stored
 * for the edit. SetEditModel must be called before any Id-gated operation can take effect.
 */
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Base.Parameters;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.DataModels.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.ImageProcessing.Layers.Edits;
using Common.Infrastructure.Logics.Loggers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenteNo.Filters.Edits;
using FilterType = Common.Infrastructure.Enums.FilterType;

namespace TalleLin.Core.Edits
{
    /// <inheritdoc />
    public class EditsManager : IEditsManager
    {
        /// <summary>
        /// Creates the empty filter DTO that GetFilterFromEdit fills.
        /// </summary>
        private readonly IFiltersDTOFactory _filtersDTOFactory;
        private readonly IImageComposerStorage _composerStorage;
        /// <summary>
        /// Maps texture paths to cached copies and supplies names of cached files for display.
        /// </summary>
        private readonly ICacheManager _cacheManager;
        /// <summary>
        /// Source of EditId, IsFilterRaw and IsEditLocked; while it is null, these report null,
        /// false and false.
        /// </summary>
        private IEditModel _editModel;

        /// <summary>
        /// Layer used by GetParameters and by the default-parameter and mask queries, and as the
        /// fallback in the two-argument GetDtoFromEdit.
        /// </summary>
        private ILayerModel _layerModel;
        private bool _isLayerRaw;

        /// <inheritdoc />
        public string EditId => _editModel?.Id;

        /// <inheritdoc />
        public bool IsLayerRaw => _isLayerRaw;

        /// <inheritdoc />
        public bool IsFilterRaw => _editModel?.IsRaw ?? false;

        /// <inheritdoc />
        public bool IsEditLocked => _editModel?.IsLocked ?? false;

        /// <inheritdoc />
        public event Action EditCreated;

        /// <inheritdoc />
        public event Action PresetAdded;

        /// <param name="filtersDTOFactory">Фабрика DTO для фильтров</param>
        /// <param name="imageComposerStorage">Хранилище composer</param>
        /// <param name="cacheManager">Менеджер кэша</param>
        public EditsManager(IFiltersDTOFactory filtersDTOFactory, IImageComposerStorage imageComposerStorage, ICacheManager cacheManager)
        {
            _filtersDTOFactory = filtersDTOFactory;
            _composerStorage = imageComposerStorage;
            _cacheManager = cacheManager;
        }

        /// <inheritdoc />
        public void SetEditModel(IEditModel editModel, ILayerModel layerModel)
        {
            _editModel = editModel;
            _layerModel = layerModel;
            // Raw only when both models are given and the layer reports raw; a null edit makes it
            // false even for a raw layer.
            _isLayerRaw = (layerModel != null && editModel != null) && layerModel.IsLayerRaw;
        }

        /// <inheritdoc />
        public IFilterDTO GetDtoFromEdit(FilterType filterType)
        {
            // No layer is passed, so parameters come from the composer's current layer rather than
            // the stored _layerModel.
            return GetFilterFromEdit(filterType, _editModel);
        }

        /// <inheritdoc />
        public IFilterDTO GetDtoFromEdit(FilterType filterType, ILayerModel layerModel)
        {
            // An explicit layer wins; otherwise the one stored by SetEditModel is used.
            return GetFilterFromEdit(filterType, _editModel, layerModel ?? _layerModel);
        }

        /// <inheritdoc />
        public void ResurrectAndApplyEdit(string editId)
        {
            if (!string.IsNullOrEmpty(EditId))
            {
                // Resurrects the edit named by the argument, but only while some edit is selected.
                _composerStorage.CurrentImageComposer?.CurrentLayer?.ResurrectAndApplyEdit(editId);
            }
        }

        /// <inheritdoc />
        public void EnableEdit()
        {
            if (!string.IsNullOrEmpty(EditId))
            {
                _composerStorage.CurrentImageComposer?.CurrentLayer?.EnableEdit(EditId);
            }
        }

        /// <inheritdoc />
        public void DisableEdit()
        {
            if (!string.IsNullOrEmpty(EditId))
            {
                _composerStorage.CurrentImageComposer?.CurrentLayer?.DisableEdit(EditId);
            }
        }

        /// <inheritdoc />
        public bool TrySetRawEdit(FilterType filterType) => false;

        /// <inheritdoc />
        public Dictionary<string, List<IParameter>> GetParameters()
        {
            if (string.IsNullOrEmpty(EditId))
            {
                // Returns null, not an empty dictionary, when there is no edit or no stored layer;
                // callers must handle both cases.
                return null;
            }

            return _layerModel?.GetEditParameters(EditId);
        }

        /// <inheritdoc />
        public bool GetIsEditHasDefaultParameters()
        {
            if (string.IsNullOrEmpty(EditId))
            {
                // No edit, or no stored layer, is reported as having default parameters.
                return true;
            }

            return _layerModel?.GetIsEditHasDefaultParameters(EditId) ?? true;
        }


        /// <inheritdoc />
        public bool GetIsEditHasMask()
        {
            if (string.IsNullOrEmpty(EditId))
            {
                // No edit, or no stored layer, is reported as having no mask.
                return false;
            }

            return _layerModel?.GetIsEditHasMask(EditId) ?? false;
        }

        /// <inheritdoc />
        public void SetEffectParameter(string effectName, string paramName, float value, HistoryEffectParameter historyParameter)
        {
            // The effect and parameter names are required as well as the edit Id; if any is empty,
            // the change is dropped and no history entry is passed on.
            if (string.IsNullOrEmpty(EditId) || string.IsNullOrEmpty(effectName) || string.IsNullOrEmpty(paramName))
            {
                return;
            }

            _composerStorage.CurrentImageComposer?.SetEffectParameter(EditId, effectName, paramName, value, historyParameter);
        }

        /// <inheritdoc />
        public void SetEffectParameters(List<Tuple<string, string, float>> parameters, HistoryEffectParameters historyParameter)
        {
            if (string.IsNullOrEmpty(EditId))
            {
                return;
            }

            // The parameter list is forwarded unchecked; only the edit Id is required.
            _composerStorage.CurrentImageComposer?.SetEffectParameters(EditId, parameters, historyParameter);
        }

        /// <inheritdoc />
        public void SetEffectOptionalDataParameter(string effectName, string paramName, float defaultValue, object optionalData, HistoryEffectOptionalParameter historyParameter)
        {
            // Texture paths are replaced by their cached file paths for both the new and the old
            // value, so history records point at cache copies; non-string data passes through
            // unchanged.
            var data = optionalData;
            var oldValue = historyParameter?.OldValue;
            //если эффект кеширует данные, то нужно класть в историю путь к файлу из кеша, а не исходный путь
            if (optionalData is string texturePath)
            {
                data = _cacheManager?.GetOrAddFileToCache(texturePath);
                if (historyParameter?.OldValue is string oldTextureValue)
                {
                    oldValue = _cacheManager?.GetOrAddFileToCache(oldTextureValue);
                }
            }


            // This guard comes after the cache lookups, so a texture is added to the cache even
            // when the call then returns early.
            if (string.IsNullOrEmpty(EditId) || string.IsNullOrEmpty(effectName) || string.IsNullOrEmpty(paramName))
            {
                return;
            }

            _composerStorage.CurrentImageComposer?.SetEffectOptionalParameter(EditId, effectName, paramName, defaultValue, data, oldValue, historyParameter);
        }

        /// <inheritdoc />
        public void DumpState()
        {
            // Passes false to DumpState; ResetEdit also ends with this call.
            _composerStorage.CurrentImageComposer?.DumpState(false);
        }

		/// <inheritdoc />
        public void StartDumpStates()
		{
			_composerStorage.CurrentImageComposer?.StartDumpStates();
		}

        /// <inheritdoc />
		public void StopDumpStates()
		{
			_composerStorage.CurrentImageComposer?.StopDumpStates();
		}

        /// <inheritdoc />
        public void ResetEdit(Action<string> updateFilter, string editName)
        {
            var currentLayerId = _composerStorage.CurrentImageComposer?.CurrentLayer?.Id;
            // A reset needs both the current layer's Id and the edit Id.
            if (!string.IsNullOrEmpty(currentLayerId) && !string.IsNullOrEmpty(EditId))
            {
                _composerStorage.CurrentImageComposer?.ResetEdit(currentLayerId, EditId, updateFilter, editName);
            }

            // Runs even when the reset was skipped.
            DumpState();
        }

        /// <inheritdoc />
        public bool IsCurrentLayerInAllPeopleGroup()
        {
            var currentLayer = _composerStorage.CurrentImageComposer?.CurrentLayer;
            // A missing layer compares as null, which gives false.
            return currentLayer?.PersonGroupType == PersonGroupType.All;
        }

        /// <inheritdoc />
        public void Erase()
        {
            _composerStorage.CurrentImageComposer?.CurrentLayer?.EraseMasked();
        }

        /// <inheritdoc />
        public void EraseWires()
        {
            _composerStorage.CurrentImageComposer?.CurrentLayer?.EraseWires();
        }
        /// <inheritdoc />
        public void EraseDust()
        {
            _composerStorage.CurrentImageComposer?.CurrentLayer?.EraseDust();
        }

        /// <inheritdoc />
        public void RestoreMasked()
        {
            _composerStorage.CurrentImageComposer?.CurrentLayer?.RestoreMasked();
        }

        /// <inheritdoc />
        public void DisableHighResolution()
        {
            _composerStorage.CurrentImageComposer?.DisableHighResolution();
        }

        /// <inheritdoc />
        public void EnableHighResolution()
        {
            _composerStorage.CurrentImageComposer?.EnableHighResolution();
        }

        /// <inheritdoc />
        public void RaisePresetAdded()
        {
            PresetAdded?.Invoke();
        }

        private string SetOptionalDataInfo(object optionalData, string effectID, IReadOnlyCollection<PrettyName> prettyNames)
        {
            // Stays empty unless the optional data is a string path.
            var name = string.Empty;
            if (optionalData != null)
            {
                if (optionalData is string paramTransparentTexture)
                {
                    //try to get skyBox texture for MIPLSkyReplacementEffect effect
                    if (prettyNames != null && string.IsNullOrEmpty(_cacheManager.GetOriginalNameToResourceByCacheName(Path.GetFileName(paramTransparentTexture))))
                    {
                        // A pretty name registered for this effect Id is preferred when the cache
                        // knows no original resource name for the file.
                        name = prettyNames.FirstOrDefault(x => x.EffectID == effectID)?.Name;
                    }

                    //trying to get tecture name (for MIPLSkyReplacementEffect effect) or get effect name
                    if (string.IsNullOrEmpty(name))
                    {
                        // Sky replacement textures get their name from the sky texture lookup;
                        // every other effect uses the generic cache name.
                        if (effectID == "MIPLSkyReplacementEffect")
                        {
                            name = _cacheManager.GetSkyTextureNameByKey(Path.GetFileName(paramTransparentTexture));
                        }
                        else
                        {
                            var nameGetFromCache = _cacheManager.GetNameByKey(Path.GetFileName(paramTransparentTexture));
                            // Empty or null names are kept as they are; otherwise the extension is
                            // dropped, so a cached name of clouds.png becomes clouds.
                            name = string.IsNullOrEmpty(nameGetFromCache) ? nameGetFromCache : Path.GetFileNameWithoutExtension(nameGetFromCache);
                        }
                    }
                }
            }

            return name;
        }

        private Dictionary<string, List<IParameter>> GetEditParameters(IEditModel edit, ILayerModel layerModel = null)
        {
            // Falls back to the composer's current layer when no layer is given.
            var pLayer = layerModel ?? _composerStorage.CurrentImageComposer?.CurrentLayer;

            if (edit == null || pLayer == null)
            {
                // Returns an empty dictionary here, unlike the public GetParameters, which returns
                // null.
                return new Dictionary<string, List<IParameter>>();
            }

            return pLayer.GetEditParameters(edit.Id);
        }

        protected IFilterDTO GetFilterFromEdit(FilterType filterType, IEditModel editModel, ILayerModel layerModel = null)
        {
            // Factory defaults are returned untouched when there is no composer or no edit.
            var filter = _filtersDTOFactory.CreateFilter(filterType);

            if (_composerStorage.CurrentImageComposer != null && editModel != null)
            {
                var dictionary = GetEditParameters(editModel, layerModel);

                // A null dictionary from the layer leaves the factory defaults in place.
                if (dictionary == null)
                {
                    return filter;
                }

                // Only EffectDTO entries are filled; effects whose name is absent from the
                // dictionary keep their factory values.
                foreach (var effect in filter.GetFullListEffects().OfType<EffectDTO>())
                {
                    if (dictionary.TryGetValue(effect.EffectName, out var parameters))
                    {
                        // Within an effect, the first parameter with the DTO's parameter name is
                        // taken.
                        var parameter = parameters.FirstOrDefault(x => x.GetName() == effect.ParamName);

                        if (parameter != null)
                        {
                            // Copies the current value, the default and the optional data, then
                            // derives a display name from the optional data via
                            // SetOptionalDataInfo.
                            effect.SetMiplValueToModel(parameter.GetValue());
                            effect.SetDefaultValueToModel(parameter.GetDefaultValue());
                            effect.OptionalData = parameter.GetOptionalData();
                            effect.OptionalDataInfo = SetOptionalDataInfo(effect.OptionalData, effect.EffectName, editModel.PrettyNames);
                        }
                        else
                        {
                            // A missing parameter is logged, and the effect keeps its factory
                            // values.
                            Log.Error($"Can't find param {effect.ParamName} for {effect.EffectName} {_editModel.FilterType}");
                        }
                    }
                }
            }

            return filter;
        }
    }
}
