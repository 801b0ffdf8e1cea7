using System.Collections.Generic;
using Common.Core.Enums;
using Common.Core.Interfaces.Filters;

namespace Common.Core.Models.Filters
{
    /// <summary>
    /// A titled group of effect parameters shown together in a panel.
    /// </summary>
    public class EffectsGroup
    {
        private readonly List<IEffectDTO> _effects = new List<IEffectDTO>();

        public EffectsGroup(string name, EffectsGroupType groupType, string color, string iconName, bool isAdvanced)
        {
            Name = name;
            GroupType = groupType;
            Color = color;
            IconName = iconName;
            IsAdvanced = isAdvanced;
        }

        public string Name { get; }

        public EffectsGroupType GroupType { get; }

        public string Color { get; }

        public string IconName { get; }

        public bool IsAdvanced { get; }

        public IReadOnlyList<IEffectDTO> Effects => _effects;

        public void AddEffect(IEffectDTO effect)
        {
            _effects.Add(effect);
        }
    }
}
