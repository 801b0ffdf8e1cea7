using System;
using System.Collections.Generic;
using System.IO;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using PListNet;
using PListNet.Nodes;
using Unity;

namespace Common.Core.Storages
{
    /// <summary>
    /// The adjustment layers of the effects description (EffectsInfo.plist, whose bytes the filters
    /// info provider gives), parsed by the effects info parser and kept by filter type. Until Load
    /// has run, and when the description is missing or cannot be read, there are none: every
    /// look-up gives null. Where two layers map to one filter type, the first listed is kept.
    /// </summary>
    public class FiltersInfo : IFiltersInfo
    {
        public const string EffectsInfoFileName = "EffectsInfo.plist";

        private readonly IFiltersInfoProvider _filtersInfoProvider;
        private readonly IEffectsInfoParser _effectsInfoParser;
        private volatile IReadOnlyDictionary<FilterType, AdjustmentLayerInfo> _layers = new Dictionary<FilterType, AdjustmentLayerInfo>();

        [InjectionConstructor]
        public FiltersInfo(IFiltersInfoProvider filtersInfoProvider, IEffectsInfoParser effectsInfoParser)
        {
            _filtersInfoProvider = filtersInfoProvider ?? throw new ArgumentNullException(nameof(filtersInfoProvider));
            _effectsInfoParser = effectsInfoParser ?? throw new ArgumentNullException(nameof(effectsInfoParser));
        }

        /// <summary>
        /// Reads the effects description again and replaces the layers kept so far.
        /// </summary>
        public void Load()
        {
            _layers = ReadLayers();
        }

        public AdjustmentLayerInfo GetAdjustmentLayerInfo(FilterType filterType)
        {
            return _layers.TryGetValue(filterType, out AdjustmentLayerInfo info) ? info : null;
        }

        private Dictionary<FilterType, AdjustmentLayerInfo> ReadLayers()
        {
            var layers = new Dictionary<FilterType, AdjustmentLayerInfo>();
            try
            {
                byte[] effectsInfo = _filtersInfoProvider.GetFiltersInfo();
                if (effectsInfo == null || effectsInfo.Length == 0)
                {
                    Log.Error($"The effects description {EffectsInfoFileName} is missing; no filter is known.");
                    return layers;
                }

                DictionaryNode root;
                using (var stream = new MemoryStream(effectsInfo))
                {
                    root = PList.Load(stream) as DictionaryNode
                        ?? throw new FormatException("The property list's root is not a dictionary.");
                }

                foreach (AdjustmentLayerInfo layer in _effectsInfoParser.GetCategoriesInfo(root, out _))
                {
                    layers.TryAdd(layer.FilterType, layer);
                }
            }
            catch (FileNotFoundException ex)
            {
                Log.Error($"The effects description {EffectsInfoFileName} is missing; no filter is known.", ex);
                layers.Clear();
            }
            catch (Exception ex)
            {
                Log.Error($"The effects description {EffectsInfoFileName} cannot be read; no filter is known.", ex);
                layers.Clear();
            }

            return layers;
        }
    }
}
