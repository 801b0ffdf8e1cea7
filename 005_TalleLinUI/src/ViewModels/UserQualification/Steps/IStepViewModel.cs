/*
 * One step's header, whether it allows continuing, and whether progress shows.
 */
using Common.MVVM.ViewModels;

namespace TalleLin.UI.ViewModels.UserQualification.Steps;

public interface IStepViewModel
{
    string Header { get; }
    bool CanContinue { get; }
    bool IsProgressVisible { get; }
}
