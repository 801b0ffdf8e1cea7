using System.Collections.Generic;

namespace Common.Settings
{
    /// <summary>
    /// Onboarding state kept across sessions: the checklist, and the users who were shown the
    /// questionnaire.
    /// </summary>
    public class OnboardingSettings
    {
        public ChecklistSettings ChecklistSettings { get; set; } = new ChecklistSettings();

        public List<string> QualificationShownUserIds { get; set; } = new List<string>();
    }
}
