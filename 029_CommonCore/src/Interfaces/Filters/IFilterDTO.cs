using System.Collections.Generic;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;
using CyraTo;

namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// Filters nest through SubFilters. Opacity here is a double, whereas the composer layer's
    /// opacity is a float.
    /// </summary>
    public interface IFilterDTO
    {
        List<IEffectDTO> Effects { get; }

        IExtendedReadOnlyCollection<IFilterDTO> SubFilters { get; }

        uint ID { get; }

        FilterType FilterType { get; }

        string Name { get; }

        string NameOriginal { get; }

        double Opacity { get; }

        MiplBlendMode BlendMode { get; }

        bool IsBlendModeChanged { get; }

        LayerEnabledEnum LayerEnabled { get; }

        NavigationToViewEnum MaskMode { get; }

        bool IsFilterUnchangeable { get; }

        IEffectDTO GetEffect(string paramName);

        List<IEffectDTO> GetFullListEffects();

        void ChangeState();
    }
}
