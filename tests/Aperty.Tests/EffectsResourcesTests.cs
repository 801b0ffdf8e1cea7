/*
 * Builds the program's effects readers over a fake engine whose only knowledge is the
 * EngineEffects table, then checks what they give the filters. That covers layer info with
 * parameter ranges, panel layouts per FilterType, the edit panel's buttons, the tool lists handed
 * to the engine, and hints. One test instead starts the real engine in a fresh settings folder and
 * tears it down in finally. The last test lists the built-in sky, LUT and light resources found
 * beside the program.
 */
using BravoRix.Core.Filters;
using Common.Core.Interfaces.Filters;
using Common.Core.Storages;
using Common.Core.Storages.Files;
using Common.Infrastructure.Enums;
using CyraTo;
using FenteNo.RightPanel.Filters;
using TalleLin.Core.Effects;
using TalleLin.Core.Effects.EffectsDescription;
using TalleLin.Core.Effects.EffectsDescription.DataModels;
using TalleLin.Core.Effects.EffectsGroups;
using TalleLin.Core.Effects.EffectsLayout;
using TalleLin.Core.Effects.EffectsLayout.DataModels;
using TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems;
using FenteNo.DAM.AppBase.Models;
using TalleLin.Core.Providers;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// The effects description, the panels' layouts and the list of edits that part 007 carries, read
/// through the classes that read them in the program.
/// </summary>
public class EffectsResourcesTests
{
    /// <summary>
    /// Every parameter this fake engine reports defaults to 0; only its name matters.
    /// </summary>
    private sealed record Parameter(string Name) : IMiplParameter
    {
        public string GetName() => Name;

        public float GetDefaultValue() => 0f;
    }

    /// <summary>
    /// The engine's parameters of a few of its effects; it knows no others.
    /// </summary>
    private static readonly Dictionary<string, string[]> EngineEffects = new()
    {
        ["MIPLDevelopCommonEffectID"] = new[] { "Temperature", "Tint", "Exposure" },
        ["MIPLRawDevelopEffect"] = new[] { "Temperature" },
        ["MIPLSplitToningEffect"] = new[] { "HighlightsHue", "Balance" },
    };

    /// <summary>
    /// GetEffectParameters looks up the effect id passed as its first argument in EngineEffects and
    /// wraps each name as a Parameter; an id missing from the table gets null. FiltersInfo reads
    /// the description through L5FiltersInfoProvider, and EffectsInfoParser checks it against this
    /// engine. Load runs before any query.
    /// </summary>
    private static IFiltersInfo LoadFiltersInfo()
    {
        var engine = SmallPartsTests.Fake<IEffectParameterFactory>.Create();
        engine.Replies["GetEffectParameters"] = args => EngineEffects.TryGetValue((string)args[0], out var names)
            ? names.Select(name => (IMiplParameter)new Parameter(name)).ToList()
            : null;
        var filtersInfo = new FiltersInfo(new L5FiltersInfoProvider(), new EffectsInfoParser(engine.Object));
        filtersInfo.Load();
        return filtersInfo;
    }

    /// <summary>
    /// Each group's Children holds rows of items. The rows are flattened, the group's
    /// ExpandableChild is appended, and nulls are dropped, which covers a group whose
    /// ExpandableChild is null.
    /// </summary>
    private static IEnumerable<LayoutItem> Items(IEnumerable<LayoutItemsGroup> groups) =>
        groups.SelectMany(group => group.Children.SelectMany(row => row).Append(group.ExpandableChild)).Where(item => item != null);

    [Fact]
    public void EffectsInfoGivesTheFiltersTheirLayersAndParameters()
    {
        IFiltersInfo filtersInfo = LoadFiltersInfo();

        var develop = filtersInfo.GetAdjustmentLayerInfo(FilterType.Develop);
        Assert.Equal("Develop", develop.NameOriginal);
        // Single fails if Develop has no Exposure effect, or more than one.
        var exposure = develop.GetAllEffects().Single(effect => effect.ParamName == "Exposure");
        // The Parameter objects carry only names, so the -4 to 4 range checked here comes from the
        // effects description.
        Assert.Equal(("MIPLDevelopCommonEffectID", -4.0, 4.0), (exposure.EffectName, exposure.MinValue, exposure.MaxValue));
        // Develop has exactly one raw effect, and it is marked non-linear for raw.
        Assert.True(Assert.Single(develop.EffectRawDTOList).IsNonLinearForRaw);
        var splitToning = filtersInfo.GetAdjustmentLayerInfo(FilterType.SplitToning);
        // Assert.Equal compares the sequences element by element, so the order HighlightsHue then
        // Balance is checked along with the ranges.
        Assert.Equal(new[] { ("HighlightsHue", 0.0, 360.0), ("Balance", -100.0, 100.0) },
            splitToning.GetAllEffects().Select(effect => (effect.ParamName, effect.MinValue, effect.MaxValue)));
        // Skin enhancer still has layer info, only with no effects in it.
        Assert.Empty(filtersInfo.GetAdjustmentLayerInfo(FilterType.SkinEnhancer).GetAllEffects());
    }

    [Fact]
    public void EffectsLayoutGivesEachFilterItsPanel()
    {
        var layout = new EffectsLayoutDeserializer(new EffectsLayoutProvider()).GetEffectsLayout().EffectsLayout;

        var develop = Items(layout[FilterType.Develop]).ToList();
        // Distinct keeps each type at its first appearance, so this also fixes which kind of item
        // comes first in the Develop panel.
        Assert.Equal(new[] { typeof(CameraProfile), typeof(WhiteBalance), typeof(Effect), typeof(Curves) }, develop.Select(item => item.GetType()).Distinct());
        // AiFaceDepth must hold exactly one LightTabs item, and it has five tab groups.
        Assert.Equal(5, Items(layout[FilterType.AiFaceDepth]).OfType<LightTabs>().Single().TabGroups.Count);
        var kinds = layout.Values.SelectMany(Items).Select(item => item.GetType().Name).ToHashSet();
        // Superset requires each of these seven kinds to appear somewhere in the layouts; other
        // kinds may appear as well.
        Assert.Superset(new HashSet<string> { "Label", "Tabs", "PopUpTabs", "LayerBlendMode", "PresetsComboBox", "ItemsEnablingSwitch", "Separator" }, kinds);
        Assert.Empty(layout[FilterType.RefineMask]);
    }

    [Fact]
    public void EditPanelHasItsTabsAndEveryEditHasALayoutALayerAndAHint()
    {
        var buttons = new PortraitLayoutDeserializer().GetButtonsInfo();
        var layout = new EffectsLayoutDeserializer(new EffectsLayoutProvider()).GetEffectsLayout().EffectsLayout;
        IFiltersInfo filtersInfo = LoadFiltersInfo();
        // The hints are read from the program's Resources/Profiles folder.
        var hints = new DescriptionInfoProvider(new ToolDescriptionDeserializer(new ToolDescriptionProvider(new L5PathsProvider("ApertyTests"))));

        // The button order is part of the check; buttons[2] below relies on that button being
        // HealingTab.
        Assert.Equal(new[] { ButtonType.Adjustments, ButtonType.Effects, ButtonType.HealingTab, ButtonType.Shapes, ButtonType.Tools, ButtonType.Crop,
                ButtonType.DodgeBurn, ButtonType.EraseClone, ButtonType.Info },
            buttons.Select(button => button.Identifier));
        // Only HealingTab and Shapes have a people edits group, 1 and 2; every other button has
        // -1.
        Assert.Equal(new[] { -1, -1, 1, 2, -1, -1, -1, -1, -1 }, buttons.Select(button => button.PeopleEditsGroupIndex));
        Assert.Equal(new[] { false, false, false, false, false, false, true, true, true }, buttons.Select(button => button.IsToolsTab));
        // The checklist opens these three on the healing tab.
        Assert.Superset(new HashSet<FilterType> { FilterType.RemovingBlemishes, FilterType.EnhanceEyes, FilterType.RemovingDarkCircles },
            buttons[2].Items.Select(item => item.Identifier.ToFilterType()).ToHashSet());
        // The tools that part 005's view factory makes have no layout or hint.
        var tools = new[] { FilterType.AIAdjustments, FilterType.People, FilterType.L5Layers, FilterType.Crop, FilterType.L5Erase, FilterType.CloneAndStamp };
        // Except drops the tools and also repeats, so a filter that sits on two buttons is checked
        // once.
        Assert.All(buttons.SelectMany(button => button.Items).Select(item => item.Identifier.ToFilterType()).Except(tools), filter =>
        {
            Assert.True(layout.ContainsKey(filter), $"{filter} has no layout");
            Assert.NotNull(filtersInfo.GetAdjustmentLayerInfo(filter));
            // With ?., a filter that has no description at all fails as a missing hint instead of
            // throwing.
            Assert.False(string.IsNullOrEmpty(hints.GetDescriptionInfo(filter)?.Hint), $"{filter} has no hint");
        });
    }

    [Fact]
    public void EditsListGivesTheEngineItsToolsByLayer()
    {
        var edits = new ActiveEditsCollection(new FiltersDTOFactory(LoadFiltersInfo()));

        var active = edits.GetActiveToolDescriptions().ToList();
        var adjustment = edits.GetAdjustmentLayerToolsDescriptions().Select(tool => tool.Name).ToList();
        var people = edits.GetPeopleLayersTools().Select(tools => tools.Select(tool => tool.Name).ToList()).ToList();

        // Base and adjustment edits, none skipped for want of a filter.
        Assert.Equal(25, active.Count);
        // The engine names each edit after its tool, and the editor reads the edit's filter from that name.
        Assert.All(active.Select(tool => tool.Name).Concat(people.SelectMany(names => names)), name => Assert.NotEqual(FilterType.Base, name.ToFilterType()));
        // Develop carries both develop effects the engine table knows, in the table's order.
        Assert.Equal(new[] { "MIPLDevelopCommonEffectID", "MIPLRawDevelopEffect" }, active.Single(tool => tool.Name == "Develop").Effects);
        Assert.Contains("Develop", adjustment);
        // Optics is an active edit but not among the adjustment layer's tools.
        Assert.DoesNotContain("Optics", adjustment);
        Assert.Contains("Optics", active.Select(tool => tool.Name));
        // The people groups: all people, retouch, reshape.
        Assert.Equal(new[] { 0, 7, 2 }, people.Select(tools => tools.Count));
        Assert.Equal(new[] { "SlimPeople", "BodySkin" }, people[2]);
    }

    [Fact]
    public void StartedEngineKnowsTheDescribedEffects()
    {
        // The Guid in "N" format gives each run its own settings folder, which finally deletes.
        var paths = new L5PathsProvider("ApertyTests" + Guid.NewGuid().ToString("N"));
        var initializer = new AppInitializerModel();
        // The callback ignores all three of its arguments.
        initializer.InitMipl(paths, ApplicationIDEnum.L7, (_, _, _) => { });
        try
        {
            // Here the parser checks the description against the started engine, not against the
            // table.
            var filtersInfo = new FiltersInfo(new L5FiltersInfoProvider(), new EffectsInfoParser(new MiplEffectFactory()));
            filtersInfo.Load();

            var develop = filtersInfo.GetAdjustmentLayerInfo(FilterType.Develop);
            Assert.Contains(develop.GetAllEffects(), effect => effect.ParamName == "Exposure");
            Assert.IsType<List<float>>(new MiplEffectFactory().GetOptionalData("MIPLDevelopCommonEffectID", "Curve"));
            // The real engine's Temperature default is 6500, whereas the fake's parameters all
            // give 0.
            Assert.Equal(6500f, new MiplEffectFactory().GetEffectParameters("MIPLRawDevelopEffect").Single(x => x.GetName() == "Temperature").GetDefaultValue());
        }
        finally
        {
            // Teardown comes before the folder is deleted, and both run even when an assertion
            // fails.
            initializer.MiplTearDown();
            Directory.Delete(paths.GetAppSettingsFolder(), true);
        }
    }

    [Fact]
    public void TheBuiltInSkiesLutsAndLightTexturesAreListedFromBesideTheProgram()
    {
        // Single on each list: there is exactly one built-in sky, one LUT and one light texture.
        var paths = new L5PathsProvider("ApertyTests");

        var sky = Assert.Single(new SkyReplacementResourcesProvider(paths).GetResources());
        // A sky resource carries a category as well as its path.
        Assert.Equal(("Blank sky.png", "Blank"), (Path.GetFileName(sky.FilePath), sky.Category));
        Assert.Equal("Identity.cube", Path.GetFileName(Assert.Single(new LutResourcesProvider(paths).GetResources()).FilePath));
        Assert.Equal("Blank light.png", Path.GetFileName(Assert.Single(new LightResourcesProvider(paths).GetResources()).FilePath));
    }
}
