using System;

namespace FenteNo.DAM.Core.Interfaces.Onboarding
{
    public interface IOnboardingService
    {
        event Action<bool> OnboardingVisibilityChanged;

        void SetOnboardingVisibility(bool isVisible);
    }
}
