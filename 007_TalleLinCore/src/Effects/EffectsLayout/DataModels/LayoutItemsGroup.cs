/*
 * One group in a layout list. It holds header flags and a title, an optional expandable child,
 * nested lists of items and an optional extra tab.
 */
using TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems;
using Newtonsoft.Json;
using System.ComponentModel;

namespace TalleLin.Core.Effects.EffectsLayout.DataModels;

public class LayoutItemsGroup
{
    [JsonProperty("expandable")]
    public bool IsExpandable { get; set; }

    [JsonProperty("expanded")]
    public bool IsExpanded { get; set; }

    /// <summary>
    /// With Populate and DefaultValue(true), a missing "isAddseparator" reads as true, while the
    /// other missing flags stay false.
    /// </summary>
    [DefaultValue(true)]
    [JsonProperty("isAddseparator", DefaultValueHandling = DefaultValueHandling.Populate)]
    public bool IsAddSeparator { get; set; }

    [JsonProperty("title")]
    public string Title { get; set; }

    [JsonProperty("expandableChild")]
    public LayoutItem ExpandableChild { get; set; }

    [JsonProperty("children")]
    public List<List<LayoutItem>> Children { get; set; }

    [JsonProperty("extraFilterTab")]
    public ExtraFilterTab ExtraFilterTab { get; set; }
}
