/*
 * Tests two services. The first is the filters information as the program's injection model builds
 * it, fed by a substitute effects description. The second is a priority-queued task provider that
 * a TaskManager runs. Each filter test builds a fresh container, registers its own description
 * provider, calls Load and then looks up adjustment layers by filter type. Each task test queues
 * actions first and only then registers the provider with a TaskManager, so the queue's whole
 * contents are fixed before any worker starts. The tests then wait on events for at most ten
 * seconds.
 */
using System.Diagnostics;
using System.Text;
using Common.Core.Interfaces.Filters;
using Common.Core.Storages;
using Common.Core.Tasks;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Plugin;
using Common.Settings.Application;
using Common.Settings.Trace;
using CyraTo;
using FenteNo.DAM.AppBase.Models;
using Prism.Events;
using TalleLin.Core.Providers;
using Unity;
using Xunit;

namespace Aperty.Tests;

public class CoreServicesTests
{
    /// <summary>
    /// Gives the effect registered in the first test one parameter, named to match the Amount key
    /// in the effects description, so the description's value 20 has a parameter to attach to.
    /// </summary>
    private sealed class AmountParameter : IMiplParameter
    {
        public string GetName() => "Amount";

        public float GetDefaultValue() => 0f;
    }

    /// <summary>
    /// The effects description as the program carries it; without text it is missing, and the
    /// provider throws as the embedded one does.
    /// </summary>
    private sealed class EffectsInfoFile : IFiltersInfoProvider
    {
        public string Text { get; set; }

        /// <summary>
        /// With no text set, this throws FileNotFoundException carrying
        /// FiltersInfo.EffectsInfoFileName, which the missing-file test then looks for in the
        /// logged error line; otherwise it returns the text as UTF-8 bytes.
        /// </summary>
        public byte[] GetFiltersInfo() => Text == null
            ? throw new FileNotFoundException("No embedded file.", FiltersInfo.EffectsInfoFileName)
            : Encoding.UTF8.GetBytes(Text);
    }

    /// <summary>
    /// Collects every message written through Trace, so a test can search what Load logged.
    /// </summary>
    private sealed class Messages : TraceListener
    {
        public List<string> Lines { get; } = new();

        public override void Write(string message) => Lines.Add(message);

        public override void WriteLine(string message) => Lines.Add(message);
    }

    /// <summary>
    /// Upper limit for every wait on a worker's signal, so a stuck or missed task fails the
    /// assertion instead of blocking the run.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>
    /// One adjustment layer, Black_White, whose name is XML-escaped and reads back as "Black &amp;
    /// White". It holds one effect, identified by the argument, with an Amount of 20.
    /// </summary>
    private static string EffectsInfo(string effect) => $"""
        <?xml version="1.0" encoding="UTF-8"?>
        <plist version="1.0">
        <dict>
          <key>AdjustmentLayers</key>
          <dict>
            <key>BW</key>
            <dict>
              <key>Identifier</key><string>Black_White</string>
              <key>Name</key><string>Black &amp; White</string>
              <key>Effects</key>
              <array>
                <dict>
                  <key>Identifier</key><string>{effect}</string>
                  <key>Parameters</key>
                  <dict><key>Amount</key><dict><key>Value</key><real>20</real></dict></dict>
                </dict>
              </array>
            </dict>
          </dict>
        </dict>
        </plist>
        """;

    /// <summary>
    /// The filters' information as the start's container builds it, reading the given effects
    /// description.
    /// </summary>
    private static IFiltersInfo CreateFiltersInfo(EffectsInfoFile effectsInfo)
    {
        // Passing false for the last two arguments and nulls for the others is enough for InitIOC
        // to register the filters information.
        var paths = new L5PathsProvider("ApertyTests");
        var context = new InjectionModelContext(null, new EventAggregator(), null, paths, new DebugSettingsProvider(paths),
            new ArgumentsProvider(Array.Empty<string>()), new PluginHelper(), false, false);
        var container = new UnityContainer();
        new DAMInjectionModel(context, container).InitIOC();
        // Registered after InitIOC so this instance is the interface's last registration, which is
        // the one Unity resolves when it builds IFiltersInfo.
        container.RegisterInstance<IFiltersInfoProvider>(effectsInfo);

        return container.Resolve<IFiltersInfo>();
    }

    [Fact]
    public void EffectsInfoFromTheResourcesIsLookedUpByFilterType()
    {
        // A new identifier per run keeps this native registration apart from any other effect
        // registered in the same process.
        string effect = "BW-" + Guid.NewGuid().ToString("N");
        NativeMethods.AimerRegisterEffect(new MiplEffect(effect, 0, new[] { new AmountParameter() }, null));
        IFiltersInfo filtersInfo = CreateFiltersInfo(new EffectsInfoFile { Text = EffectsInfo(effect) });

        filtersInfo.Load();

        var layer = filtersInfo.GetAdjustmentLayerInfo(FilterType.Black_White);
        Assert.Equal("Black & White", layer.NameOriginal);
        var amount = Assert.Single(layer.GetAllEffects());
        // All three values come from the description. The effect name and the value 20 come from
        // its Parameters entry, and the parameter name matches AmountParameter's.
        Assert.Equal((effect, "Amount", 20.0), (amount.EffectName, amount.ParamName, amount.Value));
    }

    [Fact]
    public void NoLayerBeforeLoadNorForAFilterTheEffectsInfoLacks()
    {
        // "None" is never registered as an effect. This test only needs Load to run, and it checks
        // that no layer exists before Load and that Sepia stays absent afterwards, because the
        // description lists Black_White only.
        IFiltersInfo filtersInfo = CreateFiltersInfo(new EffectsInfoFile { Text = EffectsInfo("None") });

        Assert.Null(filtersInfo.GetAdjustmentLayerInfo(FilterType.Black_White));
        filtersInfo.Load();
        Assert.Null(filtersInfo.GetAdjustmentLayerInfo(FilterType.Sepia));
    }

    [Fact]
    public void MissingEffectsInfoLeavesNoLayersAndIsLogged()
    {
        IFiltersInfo filtersInfo = CreateFiltersInfo(new EffectsInfoFile());
        var messages = new Messages();
        // Trace.Listeners is shared by the whole process, so the listener is removed in finally
        // even if Load throws.
        Trace.Listeners.Add(messages);
        try
        {
            // The provider throws here, but the test expects Load to return normally and leave a
            // logged error instead.
            filtersInfo.Load();
        }
        finally
        {
            Trace.Listeners.Remove(messages);
        }

        Assert.Null(filtersInfo.GetAdjustmentLayerInfo(FilterType.Black_White));
        // The logged line must carry the [ERROR] tag and the missing file's name.
        Assert.Contains(messages.Lines, line => line.Contains("[ERROR]") && line.Contains(FiltersInfo.EffectsInfoFileName));
    }

    [Fact]
    public void ReloadingAnUnreadableEffectsInfoDropsTheLayersKeptBefore()
    {
        var effectsInfo = new EffectsInfoFile { Text = EffectsInfo("None") };
        IFiltersInfo filtersInfo = CreateFiltersInfo(effectsInfo);
        filtersInfo.Load();

        // A well-formed plist with an empty dict. Reloading it must leave no Black_White layer, so
        // Load replaces the layers kept before rather than adding to them.
        effectsInfo.Text = "<plist version=\"1.0\"><dict/></plist>";
        filtersInfo.Load();

        Assert.Null(filtersInfo.GetAdjustmentLayerInfo(FilterType.Black_White));
    }

    [Fact]
    public void QueuedTasksRunByPriorityAndCancelledOnesNever()
    {
        // One queue level for each SubPriorityEnum value, so every sub-priority used below is in
        // range.
        var provider = new PriorityQueuedTaskProvider(Enum.GetValues<SubPriorityEnum>().Length);
        var ran = new List<string>();
        using var done = new ManualResetEventSlim();
        // Tasks run on the worker thread while the test thread reads the list afterwards, so each
        // append is locked.
        Action Record(string name) => () => { lock (ran) { ran.Add(name); } };
        // This task is expected to run last, so its signal means every other task has finished.
        provider.AddTask(() => { Record("importing")(); done.Set(); }, SubPriorityEnum.ImagePreviewOnFoldersImporting);
        provider.AddTask(Record("preview 1"), SubPriorityEnum.ImagePreview);
        var cancelled = provider.AddTask(Record("cancelled"), SubPriorityEnum.DefaultImagePreview);
        provider.AddTask(Record("preview 2"), SubPriorityEnum.ImagePreview);
        var raised = provider.AddTask(Record("raised"), SubPriorityEnum.ImagePreviewOnFoldersImporting);
        provider.AddTask(Record("default"), SubPriorityEnum.DefaultImagePreview);
        provider.CancelTask(cancelled);
        // A moved task joins the end of its new level. "raised" therefore follows "default", which
        // was queued later but moved nowhere.
        Assert.True(provider.SetTaskPriority(raised, SubPriorityEnum.DefaultImagePreview));
        using var taskManager = new TaskManager();

        // One worker thread, so the tasks run strictly one after another in queue order.
        taskManager.RegisterTaskProvider(provider, 1, ThreadPriority.Normal, PriorityEnum.ImagePreview);

        Assert.True(done.Wait(Wait));
        // The default-preview level runs first, then image preview, then folder importing; within
        // each level tasks keep the order they were added.
        Assert.Equal(new[] { "default", "raised", "preview 1", "preview 2", "importing" }, ran);
        // The cancelled task was never taken, so its value is still marked unused.
        Assert.False(cancelled.Value.IsDataUsed);
    }

    [Fact]
    public void OnlyItsOwnProviderMovesOrCancelsATaskAndOnlyWhilePending()
    {
        var provider = new PriorityQueuedTaskProvider(3);
        var other = new PriorityQueuedTaskProvider(3);
        using var started = new ManualResetEventSlim();
        using var release = new ManualResetEventSlim();
        // This task holds the single worker until release is set, so any task added afterwards
        // stays pending.
        var running = provider.AddTask(() => { started.Set(); release.Wait(Wait); }, SubPriorityEnum.ImagePreview);
        using var taskManager = new TaskManager();
        taskManager.RegisterTaskProvider(provider, 1, ThreadPriority.Normal, PriorityEnum.ImagePreview);
        Assert.True(started.Wait(Wait));
        var pending = provider.AddTask(() => { }, SubPriorityEnum.ImagePreview);

        // Cancelling through another provider leaves the task queued, which the next two
        // assertions rely on.
        other.CancelTask(pending);

        Assert.False(other.SetTaskPriority(pending, SubPriorityEnum.DefaultImagePreview));
        Assert.True(provider.SetTaskPriority(pending, SubPriorityEnum.DefaultImagePreview));
        Assert.True(running.Value.IsDataUsed);
        // Once a task has been taken, it can no longer be moved.
        Assert.False(provider.SetTaskPriority(running, SubPriorityEnum.DefaultImagePreview));
        provider.CancelTask(pending);
        // After its own provider cancels it, the pending task can't be moved either.
        Assert.False(provider.SetTaskPriority(pending, SubPriorityEnum.ImagePreview));
        // Frees the blocked worker before the test's disposals run.
        release.Set();
    }

    [Fact]
    public void FailedOrCancelledTaskLeavesItsWorkerRunning()
    {
        var provider = new PriorityQueuedTaskProvider(3);
        using var cancellation = new CancellationTokenSource();
        cancellation.Cancel();
        using var done = new ManualResetEventSlim();
        // Three different failures: a thrown exception, a wait cancelled through its token, and a
        // Wait on an already-cancelled delay, which throws an AggregateException.
        provider.AddTask(() => throw new InvalidOperationException("broken"), SubPriorityEnum.ImagePreview);
        provider.AddTask(() => Task.Delay(Timeout.Infinite, cancellation.Token).Wait(cancellation.Token), SubPriorityEnum.ImagePreview);
        provider.AddTask(() => Task.Delay(Timeout.Infinite, cancellation.Token).Wait(), SubPriorityEnum.ImagePreview);
        provider.AddTask(done.Set, SubPriorityEnum.ImagePreview);
        using var taskManager = new TaskManager();

        taskManager.RegisterTaskProvider(provider, 1, ThreadPriority.Normal, PriorityEnum.ImagePreview);

        // The signalling task runs on the same single worker after all three failing tasks, so its
        // signal shows the worker outlived each failure.
        Assert.True(done.Wait(Wait));
    }

    [Fact]
    public void LevelOutsideTheProviderOrNoThreadIsRefused()
    {
        // A provider with one level can't take ImagePreview, and a registration asking for zero
        // threads is refused.
        var provider = new PriorityQueuedTaskProvider(1);
        using var taskManager = new TaskManager();

        Assert.Throws<ArgumentOutOfRangeException>(() => provider.AddTask(() => { }, SubPriorityEnum.ImagePreview));
        Assert.Throws<ArgumentOutOfRangeException>(() => taskManager.RegisterTaskProvider(provider, 0, ThreadPriority.Normal, PriorityEnum.ImagePreview));
    }
}
