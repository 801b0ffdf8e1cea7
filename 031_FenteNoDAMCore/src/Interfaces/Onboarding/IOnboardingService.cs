using System;

namespace FenteNo.DAM.Core.Interfaces.Onboarding
{
    public interface IOnboardingService
    {
        event Action<bool> OnboardingVisibilityChanged;

        void SetOnboardingVisibility(bool isVisible);

        /// <summary>
        /// The tip shown now; null before the tips are loaded.
        /// </summary>
        FenteNo.DAM.Core.Onboarding.ToolTip CurrentToolTip { get; }

        /// <summary>
        /// The place of the current tip, from 0.
        /// </summary>
        int CurrentTipNumber { get; }

        int ToolTipsCount { get; }

        /// <summary>
        /// Loads the tour's tips and starts at the first.
        /// </summary>
        void LoadToolTips();

        void RestartOnboarding();

        /// <summary>
        /// Moves on to the next tip; the last tip stays current and is returned again.
        /// </summary>
        FenteNo.DAM.Core.Onboarding.ToolTip GetNextToolTip();

        /// <summary>
        /// Goes back a tip; the first stays current.
        /// </summary>
        FenteNo.DAM.Core.Onboarding.ToolTip GetPreviousToolTip();
    }
}
