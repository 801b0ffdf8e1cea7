using System;
using System.Collections.Generic;
using System.IO;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using PListNet;
using PListNet.Nodes;
using Unity;

namespace Common.Core.Storages
{
    /// <summary>
    /// The adjustment layers of the effects description (EffectsInfo.plist in the program's
    /// resources), parsed by the effects info parser and kept by filter type. Until Load has run,
    /// and when the file is missing or cannot be read, there are none: every look-up gives null.
    /// Where two layers map to one filter type, the first listed is kept.
    /// </summary>
    public class FiltersInfo : IFiltersInfo
    {
        public const string EffectsInfoFileName = "EffectsInfo.plist";

        private readonly IPathsProvider _pathsProvider;
        private readonly IEffectsInfoParser _effectsInfoParser;
        private volatile IReadOnlyDictionary<FilterType, AdjustmentLayerInfo> _layers = new Dictionary<FilterType, AdjustmentLayerInfo>();

        [InjectionConstructor]
        public FiltersInfo(IPathsProvider pathsProvider, IEffectsInfoParser effectsInfoParser)
        {
            _pathsProvider = pathsProvider ?? throw new ArgumentNullException(nameof(pathsProvider));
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
            string path = Path.Combine(_pathsProvider.GetAppResourcePath(), EffectsInfoFileName);
            if (!File.Exists(path))
            {
                Log.Error($"The effects description {path} is missing; no filter is known.");
                return layers;
            }

            try
            {
                DictionaryNode root;
                using (FileStream stream = File.OpenRead(path))
                {
                    root = PList.Load(stream) as DictionaryNode
                        ?? throw new FormatException("The property list's root is not a dictionary.");
                }

                foreach (AdjustmentLayerInfo layer in _effectsInfoParser.GetCategoriesInfo(root, out _))
                {
                    layers.TryAdd(layer.FilterType, layer);
                }
            }
            catch (Exception ex)
            {
                Log.Error($"The effects description {path} cannot be read; no filter is known.", ex);
                layers.Clear();
            }

            return layers;
        }
    }
}
