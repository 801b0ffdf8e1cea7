using System;
using System.Collections.Generic;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Filters
{
    /// <summary>
    /// Lists the filters and tools that are not available to the user: paid, extension, feature
    /// and lite-version ones.
    /// </summary>
    public interface IFiltersAvailabilityProvider
    {
        event Action NotSupportedFiltersUpdated;

        IReadOnlyList<FilterType> NotSupportedFilters { get; }

        IReadOnlyList<string> NotSupportedToolsNames { get; }

        IReadOnlyList<string> NotSupportedExtensionToolsNames { get; }

        IReadOnlyList<string> NotSupportedFeatureToolsNames { get; }

        IReadOnlyList<FilterType> NotSupportedLiteVersionFilters { get; }
    }
}
