/*
 * Works out which filters and tool names are reported as not supported, from per-filter tables of
 * tool names, and keeps the lite-version flag from the license checker. Paid tools are the feature
 * table merged with the extension table. Every list is computed once, in the constructor, and
 * later license changes only update the stored flag.
 */
using Common.Infrastructure;
using Common.Infrastructure.Enums;
using Common.Web.Licensing;
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Interfaces.Filters;

namespace FenteNo.Filters.Models;

public class FiltersAvailabilityProvider : IFiltersAvailabilityProvider
{
    /// <summary>
    /// Set by the license checker's IsLiteVersionChanged event.
    /// </summary>
    private bool _isLiteVersion;

    public IReadOnlyList<FilterType> NotSupportedFilters { get; private set; }
    public IReadOnlyList<string> NotSupportedToolsNames { get; private set; }
    public IReadOnlyList<string> NotSupportedExtensionToolsNames { get; private set; }
    public IReadOnlyList<string> NotSupportedFeatureToolsNames { get; private set; }
    public IReadOnlyList<FilterType> NotSupportedLiteVersionFilters { get; private set; }

    public event Action NotSupportedFiltersUpdated;

    /// <summary>
    /// Replaced in the constructor by the merged feature and extension tables.
    /// </summary>
    private readonly Dictionary<FilterType, List<string>> _paidToolsNames = new();
    private readonly Dictionary<FilterType, List<string>> _extensionToolsNames = new();
    private readonly Dictionary<FilterType, List<string>> _featureToolsNames = new();
    /// <summary>
    /// Maps each filter type to its tool names for the lite version.
    /// </summary>
    private readonly Dictionary<FilterType, List<string>> _liteVersionToolsNames = new() 
    {
        { FilterType.AIEnhanceAdjustmentLayer, new() {"AIEnhanceAdjustmentLayer"}},
        { FilterType.AIStructureEffect, new() {"AIStructureEffect"}},
        { FilterType.LandscapeEnhancerAdjustmentLayer, new() {"LandscapeEnhancerAdjustmentLayer"}},
        { FilterType.VirtualFlashLightEffect, new() {"VirtualFlashLightEffect"}},
        { FilterType.AIFogEffect, new() {"AIFogEffect"}},
        { FilterType.SunLightRaysAdjustmentLayer, new() {"SunLightRaysAdjustmentLayer"}},
        { FilterType.AIBokehEffect, new() {"AIBokehEffect"}},
        { FilterType.FaceEnhancer_vn0_Effect, new() {"FaceEnhancer_vn0_Effect"}},
        { FilterType.SlimPeople_vn0_Effect, new() {"SlimPeople_vn0_Effect"}},
        { FilterType.ColorEnhancerAdjustmentLayer, new() {"ColorEnhancerAdjustmentLayer"}},
        { FilterType.ProContrastAdjustmentLayer, new() {"ProContrastAdjustmentLayer"}},
        { FilterType.WaterAIEffect, new() { "WaterAIEffect" } },
        { FilterType.BlueHourEffect, new() { "BlueHourEffect" } },
    };

    public FiltersAvailabilityProvider(ILicenseChecker licenseChecker)
    {
        // ToDictionary throws if the same filter type appears in both the feature and extension
        // tables.
        _paidToolsNames = _featureToolsNames.Concat(_extensionToolsNames)
            .ToDictionary(pair => pair.Key, pair => pair.Value);

        // Each list is a snapshot taken here, not a live view of the tables.
        NotSupportedFilters = _paidToolsNames.Keys.ToList();
        NotSupportedToolsNames = _paidToolsNames.Values
            .SelectMany(x => x).ToList();
        NotSupportedExtensionToolsNames = _extensionToolsNames.Values
            .SelectMany(x => x).ToList();
        NotSupportedFeatureToolsNames = _featureToolsNames.Values
            .SelectMany(x => x).ToList();
        NotSupportedLiteVersionFilters = new List<FilterType>();

        NotSupportedFiltersUpdated?.Invoke();

        // The handler only stores the flag; the lists are not recomputed.
        licenseChecker.IsLiteVersionChanged += OnIsLiteVersionChanged;
    }

    private void OnIsLiteVersionChanged(bool isLiteVersion)
    {
        _isLiteVersion = isLiteVersion;
    }
}
