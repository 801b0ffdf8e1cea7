/*
 * Checks how effect descriptions in property lists become layers, effects, groups and presets, and
 * how effect values convert between model, UI and engine. It also covers the logical-condition
 * parser, preset migration and filter groups. ParameterFactory stands in for the engine's
 * parameter table, and its defaults are the source of most parsed values. Layer and ParseOne wrap
 * a parameter dictionary into the {Effects: [{Identifier, Parameters}]} shape the parsers read.
 * Most input is built as PListNet nodes; the migration and catalog tests create temp files and
 * folders and delete them afterwards.
 */
using System.Text;
using BravoRix.Core.DTO;
using BravoRix.Core.Filters;
using BravoRix.Core.Filters.LogicalOperation;
using BravoRix.Core.Helpers;
using BravoRix.Core.Migration;
using BravoRix.Core.Presets;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;
using CyraTo;
using PListNet;
using PListNet.Nodes;
using Xunit;

namespace Aperty.Tests;

public class BravoRixCoreTests
{
    private sealed record Parameter(string Name, float Default) : IMiplParameter
    {
        public string GetName() => Name;

        public float GetDefaultValue() => Default;
    }

    private sealed class ParameterFactory : IEffectParameterFactory
    {
        /// <summary>
        /// Maps an effect identifier to its engine parameters. A null or unlisted identifier gives
        /// null.
        /// </summary>
        public Dictionary<string, List<IMiplParameter>> Effects = new();

        public List<IMiplParameter> GetEffectParameters(string effectIdentifier) =>
            effectIdentifier != null && Effects.TryGetValue(effectIdentifier, out var parameters) ? parameters : null;

        public object GetOptionalData(string nameEffect, string nameParameter) => null;
    }

    private sealed class Filter : FilterDTO
    {
        /// <summary>
        /// A bare filter of type None with no effects, which the group tests fill themselves.
        /// </summary>
        public Filter()
            : base(FilterType.None, null, null, null, default, default, false, 0)
        {
        }
    }

    /// <summary>
    /// Holds one layer, BW, with the effect BWEffect. Amount carries a plist value of 20, while
    /// Mode gives only a popup type and so takes the engine default. The Basic group names Amount
    /// plus a parameter the factory lacks, and Sepia is a sublayer. The Eraser entry, with
    /// identifier Erase, is expected to yield no layer.
    /// </summary>
    private const string EffectsInfo = """
        <?xml version="1.0" encoding="UTF-8"?>
        <plist version="1.0">
        <dict>
          <key>AdjustmentLayers</key>
          <dict>
            <key>BW</key>
            <dict>
              <key>Identifier</key><string>Black_White</string>
              <key>Name</key><string>Black &amp; White</string>
              <key>InfoDescription</key><string>Monochrome</string>
              <key>Effects</key>
              <array>
                <dict>
                  <key>Identifier</key><string>BWEffect</string>
                  <key>Parameters</key>
                  <dict>
                    <key>Amount</key>
                    <dict><key>Value</key><real>20</real></dict>
                    <key>Mode</key>
                    <dict><key>Type</key><string>PopupMenu</string></dict>
                  </dict>
                  <key>Basic</key>
                  <array>
                    <dict>
                      <key>Name</key><string>Main</string>
                      <key>Parameters</key><array><string>Amount</string><string>Unknown</string></array>
                    </dict>
                  </array>
                </dict>
              </array>
              <key>Sublayers</key>
              <array><dict><key>Identifier</key><string>Sepia</string></dict></array>
            </dict>
            <key>Eraser</key>
            <dict><key>Identifier</key><string>Erase</string></dict>
          </dict>
        </dict>
        </plist>
        """;

    /// <summary>
    /// Gives the engine defaults: Amount 0 and Mode 15. The model sees Mode's 15 as 1.5.
    /// </summary>
    private static ParameterFactory CreateFactory() => new()
    {
        Effects = { ["BWEffect"] = new List<IMiplParameter> { new Parameter("Amount", 0), new Parameter("Mode", 15) } }
    };

    /// <summary>
    /// Extra pairs go into the effect dictionary beside Identifier and Parameters; the presets test
    /// uses this for Presets.
    /// </summary>
    private static DictionaryNode Layer(string effectIdentifier, DictionaryNode parameters, params (string Key, PNode Value)[] extra)
    {
        var effect = new DictionaryNode { ["Identifier"] = new StringNode(effectIdentifier), ["Parameters"] = parameters };
        foreach (var (key, value) in extra)
        {
            effect[key] = value;
        }

        return new DictionaryNode { ["Effects"] = new ArrayNode { effect } };
    }

    private static EffectDTO ParseOne(string paramName, float engineDefault, DictionaryNode parameter)
    {
        // The effect is always "E" with one parameter, so the parsed list must hold exactly one
        // EffectDTO.
        var factory = new ParameterFactory { Effects = { ["E"] = new List<IMiplParameter> { new Parameter(paramName, engineDefault) } } };
        var layer = Layer("E", new DictionaryNode { [paramName] = parameter });

        return (EffectDTO)new EffectParserModel(layer, FilterType.Base, EffectInfoTypeEnum.Normal, factory).EffectDTOList.Single();
    }

    [Fact]
    public void EffectsInfoPlistBecomesAdjustmentLayers()
    {
        var root = (DictionaryNode)PList.Load(new MemoryStream(Encoding.UTF8.GetBytes(EffectsInfo)));

        var layers = new EffectsInfoParser(CreateFactory()).GetCategoriesInfo(root, out var categories);

        AdjustmentLayerInfo layer = Assert.Single(layers);
        Assert.Empty(categories);
        Assert.Equal(FilterType.Black_White, layer.FilterType);
        Assert.Equal("Black & White", layer.NameOriginal);
        Assert.Equal("Monochrome", layer.InfoDescription);
        // Amount takes the plist value 20 over the engine's 0. Mode, a popup menu with no plist
        // value, takes the engine default 15 divided by ten, giving 1.5.
        Assert.Equal(new[] { ("Amount", 20.0), ("Mode", 1.5) }, layer.GetAllEffects().Select(x => (x.ParamName, x.Value)));
        Assert.All(layer.GetAllEffects(), x => Assert.Equal("BWEffect", x.EffectName));
        var group = Assert.Single(layer.GetEffectsGroups());
        Assert.Equal("Main", group.Name);
        // "Unknown" has no engine parameter, so the group keeps only Amount.
        Assert.Equal(new[] { "Amount" }, group.Effects.Select(x => x.ParamName));
        Assert.Equal(FilterType.Sepia, Assert.Single(layer.Child).FilterType);
    }

    [Fact]
    public void UnknownEffectGivesNoParametersButKeepsItsLayer()
    {
        var factory = new ParameterFactory();

        // The factory has no "Missing" entry, yet the model is still built, just with no effects
        // and no groups.
        var model = new FilterParserModel(Layer("Missing", new DictionaryNode()), FilterType.Base, factory);

        Assert.Empty(model.EffectDTOList);
        Assert.Empty(model.EffectsGroups);
    }

    [Fact]
    public void LogicalExpressionBecomesFilterAndDictionaryForms()
    {
        // The && is XML-escaped, as inside a plist string, and the parser must read it as a
        // logical and.
        const string condition = "(SELF.Amount.value = 0) &amp;&amp; ('Mode'.hasChanges)";

        // SELF.X.value becomes a match on ParamName and Value. Quotes around a name are dropped.
        Assert.Equal("(ParamName == \"Amount\") && (Value == 0) && (Mode.hasChanges)", LogicalExpressionsParser.ParseExpression(condition));
        Assert.Equal("(it[\"Amount\"] != null && it[\"Amount\"].Value = 0) && (it[\"Mode\"] != null && it[\"Mode\"].IsEffectChanged())",
            LogicalExpressionsParser.ParseToDictionaryExpression(condition));
        // Only the name read through .value counts as a dependency, so 'Mode'.hasChanges is not
        // listed. A space after the opening parenthesis changes nothing.
        Assert.Equal(new[] { "Amount" }, LogicalExpressionsParser.ParseDependencies(condition));
        Assert.Equal(new[] { "Amount" }, LogicalExpressionsParser.ParseDependencies("( Amount.value = 0)"));
    }

    [Fact]
    public void ConditionWithoutParenthesesIsWrappedAndBlankGivesNothing()
    {
        // A bare comparison is parsed as if wrapped in one pair of parentheses. Blank, null and
        // empty input all give null.
        Assert.Equal("(ParamName == \"Amount\") && (Value > 0)", LogicalExpressionsParser.ParseExpression("SELF.Amount.value > 0"));
        Assert.Null(LogicalExpressionsParser.ParseExpression(" "));
        Assert.Null(LogicalExpressionsParser.ParseToDictionaryExpression(null));
        Assert.Null(LogicalExpressionsParser.ParseDependencies(""));
    }

    [Fact]
    public void ParameterConditionBecomesItsDependencies()
    {
        // The DisableCondition ends up on Dependencies in the dictionary form, wrapped in
        // parentheses.
        var effect = ParseOne("Amount", 0, new DictionaryNode { ["DisableCondition"] = new StringNode("Mode.value = 1") });

        Assert.Equal("(it[\"Mode\"] != null && it[\"Mode\"].Value = 1)", effect.Dependencies.LinqPredicate);
    }

    [Fact]
    public void DiscreteValuesAreSentToTheEngineTimesTenAndTheirMultiplier()
    {
        var effect = ParseOne("Mode", 15, new DictionaryNode { ["Type"] = new StringNode("List") });
        var multiplied = ParseOne("Mode", 30, new DictionaryNode { ["Type"] = new StringNode("List"), ["NumberMultiplier"] = new RealNode(2) });

        // A List parameter's engine default 15 is divided by ten, giving 1.5 in the model. The
        // converter multiplies back to 15.
        Assert.Equal(1.5, effect.Default);
        Assert.Equal(1.5, effect.Value);
        Assert.Equal(15f, effect.ConverterToMipl(effect));
        // With NumberMultiplier 2, the engine default 30 becomes 30 / 10 / 2 = 1.5, and converts
        // back as 1.5 * 10 * 2 = 30.
        Assert.Equal(1.5, multiplied.Default);
        Assert.Equal(30f, multiplied.ConverterToMipl(multiplied));
    }

    [Fact]
    public void NumberMultiplierScalesBetweenModelAndEngine()
    {
        var effect = ParseOne("Amount", 25, new DictionaryNode { ["NumberMultiplier"] = new RealNode(2) });

        // The model holds the engine value times the multiplier: 25 * 2 = 50.
        Assert.Equal(50, effect.Default);
        effect.Value = 30;
        // A model value of 30 reaches the engine as 30 / 2 = 15. Because 30 differs from the
        // default 50, the effect counts as changed.
        Assert.Equal(15f, effect.ConverterToMipl(effect));
        Assert.True(effect.IsEffectChanged());
        Assert.Equal(15f, effect.GetMiplValue());
        effect.SetMiplValueToModel(20);
        // In the reverse direction, an engine value of 20 becomes 20 * 2 = 40 in the model.
        Assert.Equal(40, effect.Value);
    }

    [Fact]
    public void NonlinearRawParameterMapsItsKelvinRangeOntoPlusMinusHundred()
    {
        var effect = ParseOne("Temperature", 6500, new DictionaryNode
        {
            ["NonlinearForRaw"] = new BooleanNode(true),
            ["MinValue"] = new RealNode(2000),
            ["MaxValue"] = new RealNode(50000),
            ["DefaultForNonlinearRaw"] = new RealNode(6500)
        });

        // The kelvin range 2000 to 50000 is shown to the model as -100 to 100, with 6500 at 0. UI
        // and engine stay in kelvin, so model 0 maps to 6500 and 100 maps to 50000, and back. The
        // last assert arguments are decimal places of tolerance.
        Assert.Equal(0, effect.Value);
        Assert.Equal(-100, effect.MinValue, 6);
        Assert.Equal(100, effect.MaxValue, 6);
        Assert.Equal(6500, effect.ConverterToUI(0, effect), 3);
        Assert.Equal(50000, effect.ConverterToUI(100, effect), 3);
        Assert.Equal(6500f, effect.ConverterToMipl(effect), 1);
        Assert.Equal(100, effect.ConverterFromUIToModel(50000, effect), 6);
    }

    [Fact]
    public void HistoryShowsSignedValuesAndYesNoForCheckBoxes()
    {
        var amount = ParseOne("Amount", 0, new DictionaryNode());
        var exposure = ParseOne("Exposure", 0, new DictionaryNode { ["Name"] = new StringNode("Exposure") });
        var checkBox = ParseOne("On", 0, new DictionaryNode { ["Type"] = new StringNode("CheckBox") });

        // A plain parameter shows a signed whole number, so 0.6 becomes +1. The parameter named
        // Exposure keeps its fraction. A check box shows Yes for 1 and No for 0.
        Assert.Equal("+1", amount.GetHistoryValue(0.6));
        Assert.Equal("-1.25", exposure.GetHistoryValue(-1.25));
        Assert.Equal("Yes", checkBox.GetHistoryValue(1));
        Assert.Equal("No", checkBox.GetHistoryValue(0));
    }

    [Fact]
    public void FilterPresetsAreNamedInOrderAndKeepTheFirstOfAName()
    {
        var presets = new ArrayNode
        {
            new DictionaryNode
            {
                // Lists four presets: Soft with Amount 10, an unnamed one, a second Soft, and
                // another unnamed one.
                ["Name"] = new StringNode("Soft"),
                ["Parameters"] = new DictionaryNode { ["Amount"] = new DictionaryNode { ["Value"] = new RealNode(10) } }
            },
            new DictionaryNode(),
            new DictionaryNode { ["Name"] = new StringNode("Soft") },
            new DictionaryNode()
        };
        var factory = new ParameterFactory { Effects = { ["E"] = new List<IMiplParameter> { new Parameter("Amount", 0) } } };

        var model = new FilterParserModel(Layer("E", new DictionaryNode(), ("Presets", presets)), FilterType.Black_White, factory);

        var parsed = (List<PresetFromParameters>)((Dictionary<string, object>)model.ExpandedFilterData)["Presets"];
        // Unnamed presets are numbered in order among themselves, 1 then 2, and the second Soft is
        // dropped. Soft keeps its stored Amount of 10.
        Assert.Equal(new[] { "Soft", "1", "2" }, parsed.Select(x => x.Name));
        Assert.Equal(10, parsed[0].Preset["Amount"]);
    }

    [Fact]
    public void OldPresetMigratesToAPropertyList()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".preset");
        File.WriteAllText(path, """
            <?xml version="1.0" encoding="UTF-8"?>
            <plist version="1.0"><dict><key>uuid</key><string>A1</string><key>Name</key><string>Warm</string></dict></plist>
            """);
        try
        {
            // Keys keep the order they have in the file.
            DictionaryNode preset = new MiplMigrator().MigratePreset(path, "1.0");

            Assert.Equal(new[] { "uuid", "Name" }, preset.Keys);
            Assert.Equal("A1", ((StringNode)preset["uuid"]).Value);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void PresetWhoseRootIsNotADictionaryIsRefused()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".preset");
        File.WriteAllText(path, "<plist version=\"1.0\"><array/></plist>");
        try
        {
            // The root is an array, not a dictionary, so migration throws FormatException.
            Assert.Throws<FormatException>(() => new MiplMigrator().MigratePreset(path, "1.0"));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void GroupSeesAChangedEffectInASubFilter()
    {
        var changed = new EffectDTO { ParamName = "Amount", Value = 5 };
        var leaf = new Filter { Effects = { changed } };
        var group = new FiltersGroupDTO(1);
        group.Add(new Filter { Effects = { new EffectDTO { ParamName = "Other" } }, SubFilters = new SortedFilters<IFilterDTO>(new List<IFilterDTO> { leaf }) });

        // The changed Amount sits in a sub-filter, one level down, and still counts. Once the
        // predicate excludes Amount, nothing changed is left. A group with no filters reports no
        // change.
        Assert.True(group.GetIsAnyFilterChanged());
        Assert.False(group.GetIsAnyFilterChanged(x => x.ParamName != "Amount"));
        Assert.False(new FiltersGroupDTO().GetIsAnyFilterChanged());
    }

    [Fact]
    public void GroupFiltersKeepTheirOrderWhateverTheInsertIndex()
    {
        var (a, b, c) = (new Filter(), new Filter(), new Filter());
        var group = (FiltersGroupDTO)new FiltersGroupFactory<FiltersGroupDTO>().CreateFiltersGroupDTO(7, "Main");
        group.SetFilters(new List<IFilterDTO> { a, b });

        // Inserting at index 0 does not put c first: after b is removed, the order is a, c.
        group.Insert(0, c);
        group.Remove(b);

        Assert.Equal(new IFilterDTO[] { a, c }, group.Filters);
        // The factory passes the ID and name it is given through to the group.
        Assert.Equal((7u, "Main"), (group.ID, group.Name));
    }

    [Fact]
    public void LookGroupsListTheBuiltInOnesBeforeTheFixedOnes()
    {
        var groups = new PresetGroupNamesCollection();

        // The built-in groups come first, followed by the fixed ones from "All Aperty Looks" to
        // "Get More Aperty Looks...".
        Assert.Equal(new[] { "Essentials", "Street", "Landscape", "Portrait", "Travel", "Dramatic", "Aerial", "All Aperty Looks", "Favorite", "User Aperty Looks", "Get More Aperty Looks..." },
            groups.GetAllGroupPresets().Select(x => x.Name));
        // Travel is stored in a folder named Lifestyle, but lookup by name uses the shown names,
        // so "Lifestyle" finds nothing.
        Assert.Equal("Lifestyle", groups.GetPresetById((int)SWPhotoEditorGroupPresets.Travel).FolderName);
        Assert.Equal((int)GroupPresets.Favorite, groups.GetPresetByName("Favorite").Id);
        Assert.Null(groups.GetPresetByName("Lifestyle"));
    }

    [Fact]
    public async Task MigratedCatalogGetsItsFolderButNotItsFile()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "Catalogs");
        string catalog = Path.Combine(folder, "Main.catalog");
        try
        {
            // The returned path equals the one given. The Catalogs folder is created, but the
            // catalog file is not.
            string created = await new MigrationCatalogPathCreator(catalog).CreateAsync();

            Assert.Equal(catalog, created);
            Assert.True(Directory.Exists(folder));
            Assert.False(File.Exists(catalog));
        }
        finally
        {
            // Deletes the random parent folder together with Catalogs.
            Directory.Delete(Path.GetDirectoryName(folder), true);
        }
    }
}
