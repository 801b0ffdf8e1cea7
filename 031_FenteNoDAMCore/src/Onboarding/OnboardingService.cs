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
