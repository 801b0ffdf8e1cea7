using System;
using System.Collections.Generic;
using Common.Core.Interfaces.Filters;

namespace Common.Filters.Interfaces
{
    /// <summary>
    /// One effect of a filter as its controls see it: its names, whether it changed, and how it
    /// follows its description and the other effects.
    /// </summary>
    public interface IEffectModel
    {
        event Action ValueChanged;

        event Action ValueChangedByUser;

        bool IsHidden { get; }

        string Name { get; }

        string ParamName { get; }

        string EffectName { get; }

        bool IsValueChanged { get; }

        void UpdateModel(IEffectDTO effect, double? customDefault = null);

        void UpdateEnabled(List<IEffectDTO> effects);

        void SetVisualValue(double value);

        void SetDefaultValue();

        void Reset();

        string GetParentFilterName();

        void RaiseUserChangedValue();
    }
}
