/*
 * Orders the qualification steps from Welcome to Personalization; the members take the implicit
 * values 0 to 9 in the listed order.
 */
using Common.MVVM.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using TalleLin.UI.ViewModels.UserQualification.Steps;

namespace TalleLin.UI.ViewModels.UserQualification;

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
