using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Filters;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;
using CyraTo;

namespace Common.Core.DTO
{
    /// <summary>
    /// A filter as the editor shows it: its names and effects (with those of its sub-filters),
    /// its opacity, blend mode and whether it is on, and a state that changes with each change of
    /// its effects. Each filter gets an id of its own; a sub-filter keeps its parent's id as its
    /// layer id.
    /// </summary>
    public class FilterDTO : IFilterDTO, ILayout
    {
        private static int _lastId;

        public FilterDTO(FilterType filterType, string name, string nameOriginal, List<EffectsGroup> effectsGroups,
            LayerEnabledEnum layerEnabled, MiplBlendMode blendMode, bool isFilterUnchangeable, uint layerId)
        {
            ID = (uint)Interlocked.Increment(ref _lastId);
            FilterType = filterType;
            Name = name;
            NameOriginal = nameOriginal;
            EffectsGroups = effectsGroups;
            LayerEnabled = layerEnabled;
            BlendMode = blendMode;
            IsFilterUnchangeable = isFilterUnchangeable;
            LayerId = layerId;
        }

        public uint ID { get; }

        public uint LayerId { get; }

        public FilterType FilterType { get; }

        public string Name { get; }

        public string NameOriginal { get; }

        public List<EffectsGroup> EffectsGroups { get; }

        public List<IEffectDTO> Effects { get; set; } = new List<IEffectDTO>();

        public IExtendedReadOnlyCollection<IFilterDTO> SubFilters { get; set; }

        public double Opacity { get; set; } = 1;

        public MiplBlendMode BlendMode { get; set; }

        public bool IsBlendModeChanged { get; set; }

        public LayerEnabledEnum LayerEnabled { get; set; }

        public NavigationToViewEnum MaskMode { get; set; }

        public bool IsFilterUnchangeable { get; }

        public Guid State { get; private set; } = Guid.NewGuid();

        public IEffectDTO GetEffect(string paramName) => GetFullListEffects().FirstOrDefault(effect => effect.ParamName == paramName);

        /// <summary>
        /// The filter's effects followed by those of its sub-filters, at any depth.
        /// </summary>
        public List<IEffectDTO> GetFullListEffects()
        {
            var effects = new List<IEffectDTO>(Effects ?? new List<IEffectDTO>());
            foreach (IFilterDTO subFilter in SubFilters ?? Enumerable.Empty<IFilterDTO>())
            {
                effects.AddRange(subFilter.GetFullListEffects());
            }

            return effects;
        }

        public void ChangeState()
        {
            State = Guid.NewGuid();
        }
    }
}
