/*
 * Binds the play state of a Lottie animation view to a bool on the behavior; the property callback
 * and OnAttached both route into the view's own play and stop calls.
 */
using LottieSharp.WPF;
using Microsoft.Xaml.Behaviors;
using System.Windows;

namespace TalleLin.UI.Behaviors;

/// <summary>
/// Starts or stops the Lottie animation as IsPlayAnimation toggles, and starts it on attach if
/// the value is already true; the initial false value does nothing.
/// </summary>
public class IsPlayingAnimationBehavior : Behavior<LottieAnimationView>
{

    /// <summary>
    /// Registered as attached but used through the instance property; the callback acts only when
    /// the owner is an IsPlayingAnimationBehavior.
    /// </summary>
    public static readonly DependencyProperty IsPlayAnimationProperty =
        DependencyProperty.RegisterAttached("IsPlayAnimation",
                                            typeof(bool),
                                            typeof(IsPlayingAnimationBehavior),
                                            new PropertyMetadata(false, IsPlayingAnimationBehaviorChanged));

    public bool IsPlayAnimation
    {
        get => (bool)GetValue(IsPlayAnimationProperty);
        set => SetValue(IsPlayAnimationProperty, value);
    }

    private void PlayAnimation()
    {
        // A true value set before attachment reaches here with no view and does nothing;
        // OnAttached then starts playback.
        AssociatedObject?.PlayAnimation();
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        if (IsPlayAnimation)
        {
            PlayAnimation();
        }
    }

    private void StopAnimation()
    {
        AssociatedObject.StopAnimation();
    }

    private static void IsPlayingAnimationBehaviorChanged(DependencyObject d,
                                                          DependencyPropertyChangedEventArgs e)
    {
        if (d is IsPlayingAnimationBehavior playingAnimationBehaviour)
        {
            if ((bool)e.NewValue)
            {
                playingAnimationBehaviour.PlayAnimation();
            }
            else
            {
                playingAnimationBehaviour.StopAnimation();
            }
        }
    }
}
