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
/// German-keyboard shortcut set; rotation reuses comma and period with Ctrl, so zoom, rotation and
/// softness differ only by modifier.
/// </summary>
public class ShortcutsDeViewModel : ShortcutsViewModel
{
    public ShortcutsDeViewModel(IEventAggregator eventAggregator, IDispatcher dispatcher,
        IImageComposerStorage composerStorage, IInstrumentCollapser collapser,
        IRightPanelNavigationModel rightPanelNavigationModel,
        IOnboardingService onboardingManager, INavigationManager navigationManager)
        : base(eventAggregator, dispatcher, composerStorage, collapser, rightPanelNavigationModel, onboardingManager, navigationManager)
    {
    }

    protected override InputBindingCollection GetLocalizableKeyBindings()
    {
        var inputBindings = new InputBindingCollection
        {
            // ** keys that correspond to EXISTING entries in the Main Menu --> File menu (TRANSLATED for German keyboards)
            new KeyBinding { Command = IncreaseCommand, Key = Key.OemPeriod }, // . (period) key
            new KeyBinding { Command = DecreaseCommand, Key = Key.OemComma }, // , (comma) key
            new KeyBinding { Command = RotateRightCommand, Key = Key.OemPeriod, Modifiers = ModifierKeys.Control }, // Ctrl + . (period) key
            new KeyBinding { Command = RotateLeftCommand, Key = Key.OemComma, Modifiers = ModifierKeys.Control }, // Ctrl + , (comma) key

            // ** keys with no corresponding entry in the Main Menu (TRANSLATED for German keyboards)
            new KeyBinding { Command = DecreaseBrushSoftnessCommand, Key = Key.OemComma, Modifiers = ModifierKeys.Shift }, // Shift + , and . (comma and period) keys
            new KeyBinding { Command = IncreaseBrushSoftnessCommand, Key = Key.OemPeriod, Modifiers = ModifierKeys.Shift }
        };

        return inputBindings;
    }

    /// <summary>
    /// Quick compare reacts on key release, and only to Oem2; every other key is left unhandled for
    /// other listeners.
    /// </summary>
    protected override void QuickCompareKeyUpExecute(KeyEventArgs e)
    {
        // Oem2 is matched by physical key code, so the gesture follows key position rather than
        // the printed character.
        if (e.Key == Key.Oem2)
        {
            QuickCompare(e);
            // Marking the event handled stops it from reaching other handlers after the compare
            // runs.
            e.Handled = true; // suppress default event action
        }
    }
}
