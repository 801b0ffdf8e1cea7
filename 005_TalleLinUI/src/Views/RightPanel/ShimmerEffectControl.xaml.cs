/*
 * Drives a shimmer placeholder through visual states from a nullable IsAnimating property. Setting
 * it to true cancels any pending start, waits 300 ms, then goes to ShowState and RunState. Any
 * other value cancels and goes to StopState, then HideState. A CancellationTokenSource shared by
 * both paths lets a later change cancel an earlier pending start.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics.Loggers;

namespace TalleLin.UI.Views.RightPanel;

/// <summary>
/// Shimmer Effect Control
/// </summary>
public partial class ShimmerEffectControl : UserControl
{
    #region Public Fields

    /// <summary>
    /// A nullable bool that defaults to null. The change callback routes every change to
    /// OnIsAnimatingChanged.
    /// </summary>
    public static readonly DependencyProperty IsAnimatingProperty = DependencyProperty.Register(
        "IsAnimating",
        typeof(bool?),
        typeof(ShimmerEffectControl),
        new PropertyMetadata(null, (s, e) => (s as ShimmerEffectControl)?.OnIsAnimatingChanged(e)));

    public static readonly DependencyProperty ShimmerContentProperty = DependencyProperty.Register(
        "ShimmerContent",
        typeof(UIElement),
        typeof(ShimmerEffectControl),
        new PropertyMetadata(null));

    /// <summary>
    /// Milliseconds to wait before ShowState, so a quick true-then-false toggle never shows the
    /// shimmer.
    /// </summary>
    private const int ShowAnimationDelay = 300;

    private CancellationTokenSource? _tokenSource;

    #endregion Public Fields

    #region Public Properties

    public bool? IsAnimating
    {
        get => (bool?)GetValue(IsAnimatingProperty);
        set => SetValue(IsAnimatingProperty, value);
    }

    public UIElement? ShimmerContent
    {
        get => (UIElement?)GetValue(ShimmerContentProperty);
        set => SetValue(ShimmerContentProperty, value);
    }

    #endregion Public Properties

    #region Public Constructors

    public ShimmerEffectControl()
    {
        InitializeComponent();
    }

    #endregion Public Constructors

    #region Private Methods

    private void OnIsAnimatingChanged(DependencyPropertyChangedEventArgs e)
    {
        // Null and false both lead to Stop. Only true starts the animation.
        if (e.OldValue == e.NewValue)
        {
            return;
        }

        if (e.NewValue is true)
        {
            StartAsync();
        }
        else
        {
            Stop();
        }
    }

    private async void StartAsync()
    {
        try
        {
            _tokenSource?.Cancel();
            _tokenSource = new CancellationTokenSource();

            // A stop during the delay makes Task.Delay throw, and the catch turns that into a
            // warning, so RunState is skipped.
            await StartRunWithDelayAsync(_tokenSource.Token);

            VisualStateManager.GoToState(this, "RunState", false);
        }
        catch (Exception ex)
        {
            Log.Warning($"Error while showing shimmer effect animation. {ex.Message}");
        }
    }

    private void Stop()
    {
        _tokenSource?.Cancel();
        _tokenSource = new CancellationTokenSource();

        VisualStateManager.GoToState(this, "StopState", false);
        VisualStateManager.GoToState(this, "HideState", false);
    }

    private async Task StartRunWithDelayAsync(CancellationToken token)
    {
        await Task.Delay(ShowAnimationDelay, token).KeepContext();

        // Checked again because cancellation can arrive after the delay has finished but before
        // this code resumes.
        if (token.IsCancellationRequested)
        {
            return;
        }

        VisualStateManager.GoToState(this, "ShowState", false);
    }

    #endregion Private Methods
}
