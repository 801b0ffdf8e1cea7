using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Web.DataModels.PushNotifications;
using Common.Web.Interfaces;
using CyraTo;
using FenteNo.DAM.AppBase.Models;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Infrastructure.Enums;
using TalleLin.Core.Providers;
using Xunit;

namespace Aperty.Tests;

public class AppBaseTests
{
    /// <summary>
    /// Only deferred notices are recorded, as title and show time. Every other send throws, so any
    /// call the code under test should not make fails the test at once.
    /// </summary>
    private sealed class Notices : INotificationManager
    {
        public readonly List<(string Title, DateTime Date)> Deferred = new();

        public void SendWelcomeNotification() => throw new InvalidOperationException();

        public void SendExportNotification() => throw new InvalidOperationException();

        public void SendDeferredExportNotification(DateTime showDate) => throw new InvalidOperationException();

        public void SendDeferredNotification(string title, string text, DateTime showDate) => Deferred.Add((title, showDate));
    }

    private sealed class Server : IPushNotificationApiHelper
    {
        /// <summary>
        /// This delegate is read again on every poll, so a test can change it between calls. It may
        /// throw, or return null, to stand for a failed or empty reply.
        /// </summary>
        public Func<PushNotificationResponse> Answer;

        public Task<PushNotificationResponse> GetNotificationDataAsync(int launchNumber) => Task.FromResult(Answer());
    }

    private sealed class Settings : IDAMSettings
    {
        public bool IsFirstLaunch { get; set; }
        public int LaunchNumber { get; set; }
        public DateTime FirstLaunchDate { get; set; }
        public bool IsPrivacyAllowed { get; set; }
        public bool StartupSoundEnabled { get; set; }
        public bool UseGraphicCard { get; set; }
        public bool IsUseLowResolution { get; set; }
        public bool ShowWelcomeNotification { get; set; }
        public bool ShowSystemNotification { get; set; }
        public string SelectedDocumentGuid { get; set; }
        public string SelectedNodeId { get; set; }
        public ViewModesEnum SelectedViewMode { get; set; }
        public string LastCatalogPath { get; set; }
        public bool IsNeverCheckDrivers { get; set; }
        public PreferredItemHeightEnum SelectedGalleryItemHeight { get; set; }
        public int PreviewQueueThreadsCount { get; set; }
        public bool GalleryPreviewAnimationEnabled { get; set; }
        public RawJpgPairDisplayOptions RawJpgPairDisplayOption { get; set; }
        public BackupFrequencyEnum BackupFrequency { get; set; }
        public long MaxCacheBackupsSizeInBytes { get; set; }
        public int SumPreviewSizeMb { get; set; }
        public bool IsHistogramVisible { get; set; }
        public bool IsNeedShowOnboardingOnStart { get; set; }
        public bool IsProjectsView { get; set; }
        public bool IsUpdateAvailable { get; set; }
        public int ExportCount { get; set; }
        public int LaunchNumberAfterOverdueShowed { get; set; }
        public bool IsSurveySkipped { get; set; }
        public bool IsSurveyCompleted { get; set; }
        public List<string> CatalogsHistory { get; set; }
        public event Action<List<string>> CatalogsHistoryChanged;

        public void Load()
        {
        }
    }

    [Fact]
    public async Task ServerNoticesInTheirWindowAreScheduledAndTheNextPollFollowsTheServer()
    {
        // Server times are seconds relative to this stamp. "running" began 100 s ago and ends in
        // 50 s. "coming" starts in 600 s. "over" ended 60 s ago, and a null entry closes the list.
        long now = DateTimeHelper.GetTimeStamp();
        var notices = new Notices();
        var server = new Server
        {
            Answer = () => new PushNotificationResponse
            {
                Next = now + 120,
                Result = new List<PushNotification>
                {
                    new() { Title = "running", Start = now - 100, End = now + 50 },
                    new() { Title = "coming", Start = now + 600, End = now + 900 },
                    new() { Title = "over", Start = now - 600, End = now - 60 },
                    null,
                },
            },
        };

        var interval = await new FenteNoNotificationRequest(notices, server, new Settings()).GetNextIntervalAsync();

        // Next is now + 120, so the wait is the seconds left until then. The range down to 115
        // allows for time passing during the call.
        Assert.InRange(interval.Value, 115, 120);
        // Only notices whose window has not ended are scheduled, in server order. The ended notice
        // and the null entry are dropped.
        Assert.Equal(new[] { "running", "coming" }, notices.Deferred.Select(x => x.Title));
        // "coming" is scheduled for its start, about 600 s from now, not for immediate display.
        Assert.InRange((notices.Deferred[1].Date - DateTime.Now).TotalSeconds, 590, 600);
    }

    [Fact]
    public async Task FailedOrEmptyPollWaitsTheDefaultInterval()
    {
        var server = new Server { Answer = () => throw new HttpRequestException("offline") };
        var request = new FenteNoNotificationRequest(new Notices(), server, new Settings());

        // A thrown request and a null response both fall back to 300 seconds on the same request
        // object.
        Assert.Equal(300, (await request.GetNextIntervalAsync()).Value);
        server.Answer = () => null;
        Assert.Equal(300, (await request.GetNextIntervalAsync()).Value);
    }

    [Fact]
    public void ExportReminderWaitsAtLeastSixDaysAfterTheFirstLaunch()
    {
        // Five days since first launch is under the six-day threshold, so the flag must stay
        // false.
        var settings = new Settings { ShowWelcomeNotification = true, FirstLaunchDate = DateTime.Now.AddDays(-5) };

        new FenteNoNotification(new Server(), settings).SendNotification();

        Assert.False(settings.ShowSystemNotification);
    }

    [Fact]
    public void EngineStartsOnceAndItsCacheStaysWhileItRuns()
    {
        var paths = new L5PathsProvider("ApertyTests" + Guid.NewGuid().ToString("N"));
        var initializer = new AppInitializerModel();
        string cache = MiplInit.GetCacheDirectory(paths.GetAppSettingsFolder());
        // This file is placed in the engine cache before start-up, and CleanCache must leave it
        // while the engine runs.
        File.WriteAllText(Path.Combine(cache, "tile.bin"), "x");

        initializer.InitMipl(paths, ApplicationIDEnum.L7, (_, _, _) => { });
        initializer.CleanCache(paths);

        Assert.True(File.Exists(Path.Combine(cache, "tile.bin")));
        Assert.False(string.IsNullOrEmpty(initializer.GetMiplStateVersion()));
        initializer.MiplTearDown();
        Directory.Delete(paths.GetAppSettingsFolder(), true);
    }

    [Fact]
    public void FirstLoadOfASessionCountsTheLaunch()
    {
        string file = Path.Combine(Path.GetTempPath(), "aperty-tests", Guid.NewGuid().ToString("N"), "DAMSettings.json");
        var first = new DAMSettings(file);
        first.Load();
        // A second Load on the same instance must not count again, so LaunchNumber stays 1.
        first.Load();
        var second = new DAMSettings(file);
        // A new instance on the same file reads the stored count, so it sees the second launch and
        // not the first.
        second.Load();

        Assert.True(first.IsFirstLaunch);
        Assert.Equal(1, first.LaunchNumber);
        Assert.False(second.IsFirstLaunch);
        Assert.Equal(2, second.LaunchNumber);
    }
}
