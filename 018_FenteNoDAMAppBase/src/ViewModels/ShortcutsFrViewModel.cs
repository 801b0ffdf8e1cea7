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
/// French-keyboard shortcut set; zoom and softness match the other layouts and rotation uses Shift
/// with letters.
/// </summary>
public class ShortcutsFrViewModel : ShortcutsViewModel
{
    public ShortcutsFrViewModel(IEventAggregator eventAggregator, IDispatcher dispatcher,
        IImageComposerStorage composerStorage, IInstrumentCollapser collapser,
        IRightPanelNavigationModel rightPanelNavigationModel,
        IOnboardingService onboardingManager, INavigationManager navigationManager)
        : base(eventAggregator, dispatcher, composerStorage, collapser, rightPanelNavigationModel, onboardingManager, navigationManager)
    {
    }

    /// <summary>
    /// Each call builds a fresh collection, so callers get new KeyBinding instances every time.
    /// </summary>
    protected override InputBindingCollection GetLocalizableKeyBindings()
    {
        var inputBindings = new InputBindingCollection
        {
            // ** keys that correspond to EXISTING entries in the Main Menu --> File menu (TRANSLATED for French keyboards)
            new KeyBinding { Command = IncreaseCommand, Key = Key.OemPeriod }, // . (period) key
            new KeyBinding { Command = DecreaseCommand, Key = Key.OemComma }, // , (comma) key
            new KeyBinding { Command = RotateRightCommand, Key = Key.W, Modifiers = ModifierKeys.Shift }, // Shift + W
            new KeyBinding { Command = RotateLeftCommand, Key = Key.Q, Modifiers = ModifierKeys.Shift }, // Shift + Q

            // ** keys with no corresponding entry in the Main Menu (TRANSLATED for French keyboards)
            new KeyBinding { Command = DecreaseBrushSoftnessCommand, Key = Key.OemComma, Modifiers = ModifierKeys.Shift }, // Shift + , and . (comma and period) keys
            new KeyBinding { Command = IncreaseBrushSoftnessCommand, Key = Key.OemPeriod, Modifiers = ModifierKeys.Shift }
        };

        return inputBindings;
    }
}
