using Common.MVVM.ViewModels;
using Common.UI.DialogsView.ViewModels;
using Microsoft.WindowsAPICodePack.Dialogs;
using Prism.Commands;
using Prism.Mvvm;
using TalleLin.UI.ViewModels.UserQualification.Steps;
using TalleLin.UI.ViewModels.UserQualification.Steps.Personalization;

namespace TalleLin.UI.ViewModels.UserQualification;

/// <summary>
/// Survey steps, listed in presentation order.
/// </summary>
public enum UserQualificationStep
{
    Welcome,
    WorkPersonalUse,
    TeamSize,
    LocalProcessingBenefit,
    Domain,
    BeforeAfter,
    PhotoVolume,
    SpeedBenefit,
    PluginUsage,
    Personalization
}
