using System.Windows.Input;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Prism.Events;
using FenteNo.DAM.Core.Interfaces.Onboarding;

namespace FenteNo.DAM.AppBase.ViewModels;

/// <summary>
/// Italian-keyboard shortcut set; only the localizable bindings differ from the base view model.
/// </summary>
public class DefaultShortcutsItViewModel : ShortcutsViewModel
{
    public DefaultShortcutsItViewModel(IEventAggregator eventAggregator, IDispatcher dispatcher,
        IImageComposerStorage composerStorage, IInstrumentCollapser collapser,
        IRightPanelNavigationModel rightPanelNavigationModel,
        IOnboardingService onboardingManager, INavigationManager navigationManager)
        : base(eventAggregator, dispatcher, composerStorage, collapser, rightPanelNavigationModel, onboardingManager, navigationManager)
    {
    }

    /// <summary>
    /// Plain and Shift variants of comma and period are distinct gestures, so zoom and brush
    /// softness share keys without clashing.
    /// </summary>
    protected override InputBindingCollection GetLocalizableKeyBindings()
    {
        var inputBindings = new InputBindingCollection
        {
            // ** keys that correspond to EXISTING entries in the Main Menu --> File menu (TRANSLATED for Italian keyboards)
            new KeyBinding { Command = IncreaseCommand, Key = Key.OemPeriod }, // . (period) key
            new KeyBinding { Command = DecreaseCommand, Key = Key.OemComma }, // , (comma) key
            new KeyBinding { Command = RotateRightCommand, Key = Key.K, Modifiers = ModifierKeys.Shift }, // Shift + K
            new KeyBinding { Command = RotateLeftCommand, Key = Key.M, Modifiers = ModifierKeys.Shift }, // Shift + M

            // ** keys with no corresponding entry in the Main Menu (TRANSLATED for Italian keyboards)
            new KeyBinding { Command = DecreaseBrushSoftnessCommand, Key = Key.OemComma, Modifiers = ModifierKeys.Shift }, // Shift + , and . (comma and period) keys
            new KeyBinding { Command = IncreaseBrushSoftnessCommand, Key = Key.OemPeriod, Modifiers = ModifierKeys.Shift }
        };

        return inputBindings;
    }
}
