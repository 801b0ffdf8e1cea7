using System.Collections.Generic;
using Common.Infrastructure.Common.Collections.Interfaces;

namespace Common.Core.Interfaces.Filters
{
    public interface IFilterDTO
    {
        List<IEffectDTO> Effects { get; }

        IExtendedReadOnlyCollection<IFilterDTO> SubFilters { get; }
    }
}
