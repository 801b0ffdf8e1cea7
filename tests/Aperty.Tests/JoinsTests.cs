using System.Buffers.Binary;
using System.Runtime.CompilerServices;
using System.Text;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Mediators;
using Common.Settings;
using Common.Web.Licensing;
using FenteNo.DAM.Core.Documents;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Storages;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.RightPanel.ViewModels.Tabs;
using TalleLin.Core.Effects.EffectsGroups;
using TalleLin.Core.Filters.Factories;
using TalleLin.UI.Helpers;
using TalleLin.UI.Models;
using TalleLin.UI.ViewModels.Checklist;
using TalleLin.UI.ViewModels.RightPanel;
using TalleLin.UI.ViewModels.RightPanel.Tabs.Factories;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// Jobs whose parts meet under one name: the edit panel's tabs and the tools they hold, and a
/// video's duration.
/// </summary>
[Collection("IOContainer")]
public class JoinsTests
{
    private static T Fake<T>() where T : class => SmallPartsTests.Fake<T>.Create().Object;

    [Fact]
    public async Task TheDevelopPanelOpensTheCropAndEraseCloneTabsWithTheirTools()
    {
        CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
        var events = SmallPartsTests.CreateEvents();
        // The tool view models and their views are WPF's: the view factory hands out stand-ins
        // that carry the filter type it was asked for.
        var views = SmallPartsTests.Fake<IFilterViewFactory>.Create();
        views.Replies["CreateToolViewModel"] = args => SmallPartsTests.Fake<IInstrument>.Create().Returns("FilterType", args[0])
            .Returns("StartNavigateFromFilterPanelAsync", Task.CompletedTask).Object;
        views.Replies["GetEditView"] = args => SmallPartsTests.Fake<IEditFilterView>.Create().Returns("Data", args[0]).Object;
        var instruments = new InstrumentsStorage();
        var filters = new L5FiltersFactory(null, views.Object, null, null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, instruments, null, null, null, null, null, events, null, null, null, null, null, null,
            null, null, null, null, null, null, null);
        var composers = Fake<IImageComposerStorage>();
        var rightPanel = new L5RightPanelNavigationModel(null, events);
        var tabs = new L5FiltersTabsFactory(filters, Fake<IToolsFiltersTabStateReporter>(), rightPanel, Fake<IToolsStateReporter>(),
            composers, Fake<IInstrumentCollapser>(), PhotoManagerTests.NoDispatcher, Fake<IFiltersAvailabilityProvider>(),
            SmallPartsTests.Fake<IModeManager>.Create().Returns("ChangeModeIfNeedAsync", Task.CompletedTask).Object, Fake<IPluginHelper>(),
            Fake<IPluginManager>(), new EffectAnalyticsTracker(composers),
            Fake<ICommonSettings>(), new LicenseChecker());
        var checklist = new ChecklistViewModel(rightPanel, Fake<IInstrumentExpander>(),
            SmallPartsTests.Fake<IChecklistProgressTracker>.Create().Returns("IsChecklistCompleted", true).Object, Fake<IPluginHelper>(), events);
        var develop = new L5DevelopViewModel(PhotoManagerTests.NoDispatcher, Fake<INavigationModel>(), Fake<INavigationManager>(),
            events, rightPanel, new PortraitLayoutDeserializer(), composers, tabs, null, null, Fake<IInstrumentCollapser>(),
            Fake<IInstrumentExpander>(), Fake<ICommonSettings>(), Fake<IPluginHelper>(),
            Fake<IPathsProvider>(), null, null, Fake<IApplicationInfo>(), new LicenseChecker(), null,
            new DAMLoader(new DAMStorage(), Fake<IImageComposerCreator>()), checklist);
        // As Init builds them; the rest of Init shows the layer on the tabs through WPF's dispatcher.
        develop.TabButtons.ForEach(button => button.GetTab().CreateFiltersView());

        // The toolbar's Erase & Clone opens its tab, and the crop tab opens as the panel asks.
        foreach (var (tab, tools) in new[]
                 {
                     (ButtonType.EraseClone, new[] { FilterType.L5Erase, FilterType.CloneAndStamp }),
                     (ButtonType.Crop, new[] { FilterType.Crop }),
                 })
        {
            rightPanel.NavigateToTab(tab);
            for (int wait = 0; wait < 200 && (develop.CurrentTab as EditsViewModel)?.Type != tab; wait++)
            {
                await Task.Delay(10);
            }

            var current = Assert.IsAssignableFrom<EditsViewModel>(develop.CurrentTab);
            Assert.Equal(tab, current.Type);
            Assert.Equal(tools, current.Edits.Select(edit => edit.Data.FilterType));
        }

        // Each tool the view factory makes has its place: the layers' properties, the people of the
        // portrait and body tabs, the AI adjustments; refine mask opens from the tab it refines.
        Assert.All(new[] { FilterType.L5Layers, FilterType.People, FilterType.AIAdjustments }, tool => Assert.NotNull(instruments.Get(tool)));
        develop.CurrentTab.StartRefineMaskMode();
        Assert.NotNull(instruments.Get(FilterType.L5RefineMask));
    }

    private static byte[] Box(string type, params byte[][] content)
    {
        byte[] box = new byte[8 + content.Sum(part => part.Length)];
        BinaryPrimitives.WriteInt32BigEndian(box, box.Length);
        Encoding.ASCII.GetBytes(type).CopyTo(box, 4);
        int offset = 8;
        foreach (byte[] part in content)
        {
            part.CopyTo(box, offset);
            offset += part.Length;
        }

        return box;
    }

    private static byte[] Words(params uint[] values)
    {
        byte[] words = new byte[values.Length * 4];
        for (int i = 0; i < values.Length; i++)
        {
            BinaryPrimitives.WriteUInt32BigEndian(words.AsSpan(i * 4), values[i]);
        }

        return words;
    }

    [Fact]
    public void AVideosDurationIsReadFromItsMovieHeader()
    {
        // An MP4 with a 12.5 s movie (time scale 1000) and one 640 x 480 track.
        byte[] matrix = Words(0x10000, 0, 0, 0, 0x10000, 0, 0, 0, 0x40000000);
        byte[] movieHeader = Box("mvhd", Words(0, 0, 0, 1000, 12500, 0x10000), new byte[12], matrix, new byte[24], Words(2));
        byte[] trackHeader = Box("tkhd", Words(3, 0, 0, 1, 0, 12500, 0, 0), new byte[8], matrix, Words(640u << 16, 480u << 16));
        string path = Path.Combine(Path.GetTempPath(), "aperty-tests-" + Guid.NewGuid().ToString("N") + ".mp4");
        File.WriteAllBytes(path, Box("ftyp", Encoding.ASCII.GetBytes("isom"), Words(0), Encoding.ASCII.GetBytes("isom"))
            .Concat(Box("moov", movieHeader, Box("trak", trackHeader))).ToArray());
        // The helper's constructor loads its WPF preview image; reading the duration does not
        // need it.
        var helper = (VideoFilesHelper)RuntimeHelpers.GetUninitializedObject(typeof(VideoFilesHelper));
        try
        {
            // Whole seconds, as the shell's 100 ns units are divided.
            Assert.Equal(TimeSpan.FromSeconds(12), helper.GetVideoDuration(path));
            Assert.Equal(TimeSpan.Zero, helper.GetVideoDuration(Path.ChangeExtension(path, ".missing")));
        }
        finally
        {
            File.Delete(path);
        }
    }
}
