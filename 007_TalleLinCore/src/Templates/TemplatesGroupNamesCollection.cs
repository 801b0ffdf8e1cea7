using System.Collections.Generic;
using Common.Core.Presets;
using Common.Core.DataModels;
using Common.Infrastructure.Common.Extensions;

namespace TalleLin.Core.Templates;

/// <summary>
///     Creates group names collection.
/// </summary>
public class TemplatesGroupNamesCollection : BasePresetGroupNamesCollection<PresetPacks>
{
    private List<GroupPreset> _data;

    /// <summary>
    ///     Initializes a new instance of the <see cref="TemplatesGroupNamesCollection" /> class.
    /// </summary>
    public TemplatesGroupNamesCollection()
    {
        _data = new List<GroupPreset>();
        // Only one pack is registered; any other PresetPacks value has no group in this
        // collection.
        _data.Add(CreateGroup(PresetPacks.CreativeLandscape));
    }

    /// <inheritdoc />
    protected override List<GroupPreset> Data => _data;

    /// <inheritdoc />
    protected override string GetFolderName(PresetPacks packs) => packs.GetDescription();

    /// <inheritdoc />
    protected override string GetResourceImageName(PresetPacks packs) => "luminar_basic";
}
