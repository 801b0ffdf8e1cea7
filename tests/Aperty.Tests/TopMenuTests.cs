/*
 * Checks that the view menu model rewrites its Show/Hide headers as visibility and navigation
 * events are published through a shared event aggregator, starting from fake settings that mark
 * the histogram visible.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Events.UIEvents;
using Common.Plugin;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.TopMenu.Models;
using Xunit;

namespace Aperty.Tests;

public class TopMenuTests
{
    [Fact]
    public void TheViewMenuHeadersFollowThePanelsShownAndHidden()
    {
        var events = SmallPartsTests.CreateEvents();
        // Only the histogram flag is stubbed, and the first assertion shows the model reads it to
        // give Hide Histogram.
        var settings = SmallPartsTests.Fake<IDAMSettings>.Create().Returns("IsHistogramVisible", true);
        var model = new ViewMenuModel(events, settings.Object, new PluginHelper());
        Assert.Equal(("Hide Histogram", "Hide Layers", "Hide All Toolbars"), (model.HistogramHeader, model.LayersHeader, model.AllToolbarsHeader));

        events.GetEvent<LayersVisibilityChangedEvent>().Publish(false);
        events.GetEvent<NavigationToModuleRightPanelEvent>().Publish(true);
        events.GetEvent<FilmStripVisibilityChanged>().Publish(false);
        Assert.Equal(("Show Layers", "Show Library", "Hide Edit", "Show All Toolbars"), (model.LayersHeader, model.LibraryHeader, model.EditHeader, model.AllToolbarsHeader));

        events.GetEvent<NavigationToModuleEvent>().Publish(NavigationToViewEnum.ProjectsView);
        // In the projects view a shown right panel is enough for All Toolbars to read Hide again,
        // though the film strip was last reported hidden.
        events.GetEvent<RightPanelVisibilityChanged>().Publish(true);
        Assert.Equal("Hide All Toolbars", model.AllToolbarsHeader);

        // Hiding the right panel turns All Toolbars, Edit and Info to Show together.
        events.GetEvent<RightPanelVisibilityChanged>().Publish(false);
        Assert.Equal(("Show All Toolbars", "Show Edit", "Show Info"), (model.AllToolbarsHeader, model.EditHeader, model.InfoHeader));
    }
}
