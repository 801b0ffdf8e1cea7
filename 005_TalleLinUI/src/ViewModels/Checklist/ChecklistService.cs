/*
 * Marks the ImportFirstImage step through the progress tracker when the checklist popup is opened.
 */
using FenteNo.DAM.Core.Interfaces.Onboarding;
using Common.Settings;

namespace TalleLin.UI.ViewModels.Checklist
{
    public class ChecklistService : IChecklistService
    {
        private readonly ICommonSettings _commonSettings;
        private readonly IChecklistProgressTracker _progressTracker;

        public ChecklistService(ICommonSettings commonSettings, IChecklistProgressTracker progressTracker)
        {
            _commonSettings = commonSettings;
            _progressTracker = progressTracker;
        }

        public void OpenChecklistPopup()
        {
            // Skipped when settings say the checklist is finished or the step is already recorded,
            // so opening the popup again changes nothing.
            if (!_commonSettings.OnboardingSettings.ChecklistSettings.IsChecklistCompleted && !_progressTracker.IsStepCompleted(ChecklistStepType.ImportFirstImage))
            {
                _progressTracker.MarkStepCompleted(ChecklistStepType.ImportFirstImage);
            }
        }
    }
}
