/*
 * Tests NavigationManager through its NavigationStarted event, which the constructor subscribes
 * to, recording each module a navigation shows in _shown. The tests go forward and back, leave
 * brush modes, read the crop, brush and mask flags each module gives, and check how awaited
 * subscribers are ordered and how their failures reach the caller. They also cover history being
 * dropped by InitManager and ModeManager leaving a brush or mask mode. Two tests check that
 * OnboardingService reports only changes of visibility. One starts the application's container and
 * reaches the shared manager through the static NavigationManager.Instance.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using Common.Plugin;
using Common.Settings.Application;
using Common.Settings.Trace;
using FenteNo.DAM.AppBase.Models;
using FenteNo.DAM.Core.Interfaces.Onboarding;
using FenteNo.DAM.Core.Onboarding;
using Prism.Events;
using TalleLin.Core.Providers;
using Unity;
using Xunit;

namespace Aperty.Tests;

[Collection("IOContainer")]
public class NavigationTests
{
    /// <summary>
    /// A fresh manager for each test, since xUnit builds the class anew for every test.
    /// </summary>
    private readonly NavigationManager _manager = new();
    private readonly List<NavigationToViewEnum> _shown = new();

    public NavigationTests()
    {
        // Stands in for the main navigation model, which switches the view as a navigation starts.
        _manager.NavigationStarted += module =>
        {
            // A completed task, so the navigation is never held up here.
            _shown.Add(module);
            return Task.CompletedTask;
        };
    }

    [Fact]
    public async Task NavigatingShowsTheModuleAndMakesItCurrent()
    {
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.Develop);

        Assert.Equal(new[] { NavigationToViewEnum.Develop }, _shown);
        Assert.Equal(NavigationToViewEnum.Develop, _manager.GetCurrentModule());
        Assert.True(_manager.IsCurrentModule(NavigationToViewEnum.Develop));
    }

    [Fact]
    public async Task GoingBackShowsTheModuleBeforeTheCurrentOne()
    {
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.Layers);
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.ImageOriginalTools);

        // Back shows the module before the current one again and makes it current.
        await _manager.NavigateToPreviousModuleAsync();

        Assert.Equal(NavigationToViewEnum.Layers, _manager.GetCurrentModule());
        Assert.Equal(NavigationToViewEnum.Layers, _shown.Last());
    }

    [Fact]
    public async Task LeavingABrushModeReturnsToTheModuleItWasEnteredFrom()
    {
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.Layers);
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.MaskBrush);
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.MaskErase);

        // Both mask brush modes are passed over in one step, back to Layers, the module before the
        // first of them.
        await _manager.ExitBrushModeAsync();

        Assert.Equal(NavigationToViewEnum.Layers, _manager.GetCurrentModule());
        Assert.Equal(NavigationToViewEnum.Layers, _shown.Last());
        Assert.False(_manager.IsBrushMode());
    }

    [Fact]
    public void ShowingAndClosingTheTourTellsItsListeners()
    {
        var onboarding = new OnboardingService();
        var notices = new List<bool>();
        onboarding.OnboardingVisibilityChanged += notices.Add;

        onboarding.SetOnboardingVisibility(true);
        onboarding.SetOnboardingVisibility(false);

        Assert.Equal(new[] { true, false }, notices);
    }

    [Fact]
    public async Task TheStartHandsOutTheOneManagerThatStaticCallersReach()
    {
        var paths = new L5PathsProvider("ApertyTests");
        // InitIOC below registers the navigation types this test resolves.
        var context = new InjectionModelContext(null, new EventAggregator(), null, paths, new DebugSettingsProvider(paths),
            new ArgumentsProvider(Array.Empty<string>()), new PluginHelper(), false, false);
        var container = new UnityContainer();
        new DAMInjectionModel(context, container).InitIOC();
        var shown = new List<NavigationToViewEnum>();
        Func<NavigationToViewEnum, Task> viewSwitch = module =>
        {
            shown.Add(module);
            return Task.CompletedTask;
        };
        container.Resolve<INavigationSynchronizer>().NavigationStarted += viewSwitch;

        try
        {
            // The static Instance and the container's INavigationManager are the same manager, and
            // the container's INavigationSynchronizer raises its NavigationStarted.
            await NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.GalleryModule);

            Assert.Equal(new[] { NavigationToViewEnum.GalleryModule }, shown);
            Assert.True(container.Resolve<INavigationManager>().IsCurrentModule(NavigationToViewEnum.GalleryModule));
        }
        finally
        {
            // Removed in finally because Instance is static and would keep the handler for later
            // tests in the collection.
            container.Resolve<INavigationSynchronizer>().NavigationStarted -= viewSwitch;
        }
    }

    [Fact]
    public async Task ANavigationAwaitsEachSubscriberInTurnWithTheModuleAlreadyCurrent()
    {
        // Its own manager, so the _shown handler is not among the subscribers.
        var manager = new NavigationManager();
        var viewShown = new TaskCompletionSource();
        var calls = new List<string>();
        manager.NavigationStarted += _ =>
        {
            calls.Add("view");
            return viewShown.Task;
        };
        manager.NavigationStarted += _ =>
        {
            calls.Add("after");
            return Task.CompletedTask;
        };

        // Not awaited yet: the first subscriber's task is still pending, so the second is not
        // called, though the module is already current.
        Task navigation = manager.NavigateToModuleAsync(NavigationToViewEnum.Develop);

        Assert.False(navigation.IsCompleted);
        Assert.Equal(new[] { "view" }, calls);
        Assert.True(manager.IsCurrentModule(NavigationToViewEnum.Develop));
        // Completing the first task lets the manager go on to the second subscriber.
        viewShown.SetResult();
        await navigation;
        Assert.Equal(new[] { "view", "after" }, calls);
    }

    [Fact]
    public async Task AFailedViewSwitchReachesTheNavigatingCaller()
    {
        // Added after the _shown handler; its faulted task is rethrown to the awaiting caller.
        _manager.NavigationStarted += _ => Task.FromException(new ArgumentException("no view"));

        await Assert.ThrowsAsync<ArgumentException>(() => _manager.NavigateToModuleAsync(NavigationToViewEnum.Develop));
    }

    [Fact]
    public async Task WithNothingToGoBackToNothingIsShown()
    {
        // With no history, back shows nothing; with only Gallery behind none, back again leaves it
        // current.
        await _manager.NavigateToPreviousModuleAsync();
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.Gallery);
        await _manager.NavigateToPreviousModuleAsync();

        Assert.Equal(NavigationToViewEnum.Gallery, _manager.GetCurrentModule());
        Assert.Equal(new[] { NavigationToViewEnum.Gallery }, _shown);
    }

    [Fact]
    public async Task TheScreensBeforeTheLicenceCheckAreNotGoneBackTo()
    {
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.Layers);
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.SignInView);

        // After InitManager, SignInView stays current, but going back from Gallery reaches neither
        // Layers nor SignInView.
        _manager.InitManager();
        Assert.True(_manager.IsCurrentModule(NavigationToViewEnum.SignInView));
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.Gallery);
        await _manager.NavigateToPreviousModuleAsync();

        Assert.Equal(NavigationToViewEnum.Gallery, _manager.GetCurrentModule());
    }

    [Fact]
    public async Task NavigatingToTheCurrentModuleShowsItAgainButIsNotAStepBack()
    {
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.Filter);
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.Layers);
        // The repeat raises the event again but adds no step, so one back goes straight to Filter.
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.Layers);

        await _manager.NavigateToPreviousModuleAsync();

        Assert.Equal(
            new[] { NavigationToViewEnum.Filter, NavigationToViewEnum.Layers, NavigationToViewEnum.Layers, NavigationToViewEnum.Filter },
            _shown);
    }

    [Fact]
    public async Task OutsideBrushModesLeavingThemDoesNothing()
    {
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.Layers);
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.Develop);

        // Develop is no brush mode, so nothing is navigated and _shown still has two entries.
        await _manager.ExitBrushModeAsync();

        Assert.Equal(NavigationToViewEnum.Develop, _manager.GetCurrentModule());
        Assert.Equal(2, _shown.Count);
    }

    [Fact]
    public async Task ABrushModeWithNothingBeforeItIsLeftForTheFilterView()
    {
        // With no module before the brush mode, leaving it goes to Filter.
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.AirBrush);

        await _manager.ExitBrushModeAsync();

        Assert.Equal(NavigationToViewEnum.Filter, _manager.GetCurrentModule());
        Assert.Equal(NavigationToViewEnum.Filter, _shown.Last());
    }

    /// <summary>
    /// Crop and AdjustModeCropView count as crop but ProCrop does not; MaskBrush is both a brush
    /// and a mask mode, AirBrush only a brush, MaskingMode only a mask.
    /// </summary>
    [Theory]
    [InlineData(NavigationToViewEnum.Crop, true, false, false)]
    [InlineData(NavigationToViewEnum.AdjustModeCropView, true, false, false)]
    [InlineData(NavigationToViewEnum.ProCrop, false, false, false)]
    [InlineData(NavigationToViewEnum.AirBrush, false, true, false)]
    [InlineData(NavigationToViewEnum.MaskBrush, false, true, true)]
    [InlineData(NavigationToViewEnum.MaskingMode, false, false, true)]
    [InlineData(NavigationToViewEnum.Develop, false, false, false)]
    public async Task TheCurrentModuleDecidesTheCropBrushAndMaskModes(NavigationToViewEnum module, bool crop, bool brush, bool mask)
    {
        await _manager.NavigateToModuleAsync(module);

        // Crop mode is read as the negation of IsNotCropMode.
        Assert.Equal(crop, !_manager.IsNotCropMode());
        Assert.Equal(brush, _manager.IsBrushMode());
        Assert.Equal(mask, _manager.IsInMaskMode());
    }

    [Fact]
    public void RepeatingTheTourVisibilityTellsNobody()
    {
        var onboarding = new OnboardingService();
        var notices = new List<bool>();
        onboarding.OnboardingVisibilityChanged += notices.Add;

        // Setting false first gives no notice, and the second true repeats the first, so only one
        // notice comes.
        onboarding.SetOnboardingVisibility(false);
        onboarding.SetOnboardingVisibility(true);
        onboarding.SetOnboardingVisibility(true);

        Assert.Equal(new[] { true }, notices);
    }

    [Fact]
    public async Task AChangeFromOutsideLeavesTheBrushOrMaskModeFirst()
    {
        // A ModeManager over the test's manager, so its navigations reach _shown and the history.
        var modes = new Common.Core.Managers.ModeManager(_manager);
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.Develop);
        await _manager.NavigateToModuleAsync(NavigationToViewEnum.MaskErase);

        // From MaskErase, the change leaves the brush mode back to Develop, the module it was
        // entered from.
        await modes.ChangeModeIfNeedAsync(FilterType.Base);
        Assert.Equal(NavigationToViewEnum.Develop, _manager.GetCurrentModule());

        await _manager.NavigateToModuleAsync(NavigationToViewEnum.AllMasks);
        // From AllMasks, a change with no argument also returns to Develop.
        await modes.ChangeModeIfNeedAsync();
        Assert.Equal(NavigationToViewEnum.Develop, _manager.GetCurrentModule());

        // Called again in Develop, it stays there.
        await modes.ChangeModeIfNeedAsync();
        Assert.Equal(NavigationToViewEnum.Develop, _manager.GetCurrentModule());
    }
}
