using System;
using FenteNo.DAM.Core.Interfaces.Onboarding;

namespace FenteNo.DAM.Core.Onboarding
{
    /// <summary>
    /// Whether the onboarding tour (its start page or its tooltips) is on screen, for those that
    /// must step aside while it is, such as the keyboard shortcuts and the checklist.
    /// </summary>
    public class OnboardingService : IOnboardingService
    {
        private readonly object _sync = new();
        private bool _isVisible;

        /// <summary>
        /// Raised with the new visibility each time it changes.
        /// </summary>
        public event Action<bool> OnboardingVisibilityChanged;

        private static readonly ToolTip[] Tips =
        {
            new("Your photos", "Add a folder of photos and pick the ones to work on in the gallery."),
            new("Looks", "Try a look on your photo with one click and set how strong it is."),
            new("Edit", "Fine-tune light, colour and details with the tools on the right."),
            new("Export", "Save the result in the format and size that you need.")
        };

        private ToolTip[] _toolTips = Array.Empty<ToolTip>();

        public ToolTip CurrentToolTip => _toolTips.Length == 0 ? null : _toolTips[CurrentTipNumber];

        public int CurrentTipNumber { get; private set; }

        public int ToolTipsCount => _toolTips.Length;

        public void LoadToolTips()
        {
            _toolTips = Tips;
            CurrentTipNumber = 0;
        }

        public void RestartOnboarding()
        {
            CurrentTipNumber = 0;
        }

        public ToolTip GetNextToolTip()
        {
            CurrentTipNumber = Math.Min(CurrentTipNumber + 1, Math.Max(0, _toolTips.Length - 1));
            return CurrentToolTip;
        }

        public ToolTip GetPreviousToolTip()
        {
            CurrentTipNumber = Math.Max(CurrentTipNumber - 1, 0);
            return CurrentToolTip;
        }

        public void SetOnboardingVisibility(bool isVisible)
        {
            lock (_sync)
            {
                if (_isVisible == isVisible)
                {
                    return;
                }

                _isVisible = isVisible;
            }

            OnboardingVisibilityChanged?.Invoke(isVisible);
        }
    }
}
