// Stand-in for LottieSharp.WPF's LottieAnimationView, written from the callers: the Lottie
// player is not served by a registry, so this view shows and plays nothing.
using System.Windows.Controls;

namespace LottieSharp.WPF;

/// <summary>
/// An empty control in place of the animation. It only tells whether it was told to play.
/// </summary>
public class LottieAnimationView : Control
{
    public bool IsPlaying { get; private set; }

    public void PlayAnimation() => IsPlaying = true;

    public void StopAnimation() => IsPlaying = false;
}
