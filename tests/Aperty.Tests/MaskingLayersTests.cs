/*
 * Tests check the local history that the masking tool's object masks record, the events that undo
 * and redo raise for it, and how photos dropped on the start screen land in a new catalog project.
 * The constructor gives each test a fresh Prism event aggregator and installs it in the
 * process-wide IOContainer. The drop test replaces IOContainer again with a container built by the
 * program's injection model. Sharing the IOContainer collection keeps xUnit from running these
 * tests in parallel with others that change the container.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.Core;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Crop.Models;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.CropEvents;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Mediators;
using Common.Plugin;
using Common.Settings;
using Common.Settings.Application;
using Common.Settings.Trace;
using FenteNo.DAM.AppBase.Models;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Core.Settings;
using TalleLin.Core.Providers;
using TalleLin.UI.ViewModels;
using Prism.Events;
using TalleLin.UI.Models.RightPanel;
using Unity;
using Xunit;
using static Aperty.Tests.SmallPartsTests;

namespace Aperty.Tests;

/// <summary>
/// The masking tool's object masks and their history, the crop instrument's model, photos dropped
/// on the start screen.
/// </summary>
[Collection("IOContainer")]
public class MaskingLayersTests
{
    private readonly EventAggregator _events = CreateEvents();

    public MaskingLayersTests()
    {
        var container = new UnityContainer();
        container.RegisterInstance<IEventAggregator>(_events);
        IOContainer.Init(container);
    }

    [Fact]
    public async Task Taking_away_an_object_mask_is_a_masking_step_that_undo_adds_back()
    {
        // StoreMask returns a fixed id, which the history is expected to keep as InitialMaskId
        // once the session starts.
        var composer = Fake<IImageComposer>.Create().Returns("StoreMask", "mask-1");
        var storage = Fake<IImageComposerStorage>.Create().Returns("CurrentImageComposer", composer.Object);
        var history = new LocalHistoriesManager(Fake<IImageOperationManager>.Create().Object);
        var steps = new List<LocalHistoryStepEventArgs>();
        history.LocalHistoryStepChanged += steps.Add;
        // The session has to start before the mask view model records steps.
        history.StartLocalHistory(composer.Object);
        var sky = new AIMaskObjectViewModel(storage.Object, Fake<ICurrentInstrumentStorage>.Create().Object,
            Fake<IUIController>.Create().Object, history, AIMaskingObject.SKY);

        // Checking the sky adds it and unchecking takes it away; undo adds it back and redo takes
        // it away again, so the composer sees two calls of each.
        sky.Command.Execute(true);
        sky.Command.Execute(false);
        Assert.True(await history.UndoStepAsync());
        Assert.True(await history.RedoStepAsync());

        Assert.Equal("mask-1", history.InitialMaskId);
        Assert.Equal(new object[] { AIMaskingObject.SKY }, composer.Last("AddObjectMask"));
        Assert.Equal(2, composer.Count("AddObjectMask"));
        Assert.Equal(2, composer.Count("TakeAwayObjectMask"));
        // The undo event lists SKY under AI masking, the redo event lists none, and the checkbox
        // ends unchecked.
        var undone = Assert.IsType<MaskingLocalHistoryStepEventArgs>(steps[0]);
        var redone = Assert.IsType<MaskingLocalHistoryStepEventArgs>(steps[1]);
        Assert.Equal(new[] { AIMaskingObject.SKY }, undone.MaskingObjects[MaskingType.AI]);
        Assert.Empty(redone.MaskingObjects[MaskingType.AI]);
        Assert.False(sky.IsChecked);
    }

    [Fact]
    public async Task Other_steps_of_the_masking_history_carry_no_masking_objects()
    {
        var composer = Fake<IImageComposer>.Create();
        var history = new LocalHistoriesManager(Fake<IImageOperationManager>.Create().Object);
        LocalHistoryStepEventArgs step = null;
        history.LocalHistoryStepChanged += args => step = args;
        history.StartLocalHistory(composer.Object);
        // A masking removal followed by a plain action: undo reverts only the action, so its event
        // is not a masking one and no mask is added back.
        history.AddRemoveMaskingObjectOperation(MaskingType.BackgroundRemoval, AIMaskingObject.MainObject);
        history.AddAction(() => { }, () => { });

        Assert.True(await history.UndoStepAsync());

        Assert.IsNotType<MaskingLocalHistoryStepEventArgs>(step);
        Assert.Equal(0, composer.Count("AddObjectMask"));
    }

    [Fact]
    public void Outside_a_masking_session_taking_away_an_object_is_not_recorded()
    {
        var history = new LocalHistoriesManager(Fake<IImageOperationManager>.Create().Object);

        // Without StartLocalHistory the removal records nothing, so there is nothing to undo and
        // no initial mask id.
        history.AddRemoveMaskingObjectOperation(MaskingType.AI, AIMaskingObject.CAR);

        Assert.False(history.UndoStepAsync().Result);
        Assert.Null(history.InitialMaskId);
    }

    [Fact]
    public async Task Photos_dropped_with_no_project_open_go_into_a_new_catalogs_project()
    {
        string folder = Directory.CreateTempSubdirectory("aperty-drop-").FullName;
        // A unique app name gives the paths provider its own state folder, which finally removes.
        string appName = "ApertyTests-" + Guid.NewGuid().ToString("N");
        var paths = new L5PathsProvider(appName);
        try
        {
            var context = new InjectionModelContext(null, _events, null, paths, new DebugSettingsProvider(paths),
                new ArgumentsProvider(Array.Empty<string>()), new PluginHelper(), false, false);
            var container = new UnityContainer();
            // The program's injection model fills the container, then settings that point into the
            // temp folder are registered into it.
            new DAMInjectionModel(context, container).InitIOC();
            container.RegisterInstance<IDAMSettings>(new DAMSettings(Path.Combine(folder, "settings.json")));
            container.RegisterInstance<ICommonSettings>(new CommonSettings(Path.Combine(folder, "common.json")));
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
            IOContainer.Init(container);
            var opened = new List<List<string>>();
            // Replacing the open-dragged-images action lets the test see which file lists were
            // opened.
            CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().DamFilesCommands.OpenDraggedImages.ActionExecute = opened.Add;
            var projects = container.Resolve<ProjectsStorage>();
            var drop = new DragDropPhotosViewModel(projects,
                new NavigationProjectsManager(container.Resolve<DBManager>(), Fake<INavigationManager>.Create().Object), null, null);
            drop.OnNavigateTo();
            Assert.False(drop.IsProjectExist);
            var files = new List<string> { Path.Combine(folder, "a.jpg") };

            drop.AddDraggedImagesCommand.Execute(files);
            // The drop completes asynchronously, so the test polls every 50 ms for at most 100
            // tries, about five seconds, until the open command fires.
            for (int wait = 0; opened.Count == 0 && wait < 100; wait++)
            {
                await Task.Delay(50);
            }

            Assert.Equal(new[] { files }, opened);
            Assert.True(drop.IsProjectExist);
            Assert.Same(projects.Projects.Single(), drop.Project);
            // The new project sits under Catalogs, in Catalog 1, inside the app's state folder.
            Assert.Equal(Path.Combine(paths.GetStateSettingsDirectoryPath(), "Catalogs", "Catalog 1"), Path.GetDirectoryName(drop.Project.FullPath));
        }
        finally
        {
            Directory.Delete(folder, true);
            // The state folder exists only if the run created it.
            if (Directory.Exists(paths.GetStateSettingsDirectoryPath()))
            {
                Directory.Delete(paths.GetStateSettingsDirectoryPath(), true);
            }
        }
    }
}
