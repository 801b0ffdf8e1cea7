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
/// Spanish-keyboard shortcut set; the bindings match the German set, including the Oem2 quick
/// compare override.
/// </summary>
public class ShortcutsEsViewModel : ShortcutsViewModel
{
    public ShortcutsEsViewModel(IEventAggregator eventAggregator, IDispatcher dispatcher,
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
            // ** keys that correspond to EXISTING entries in the Main Menu --> File menu (TRANSLATED for Spanish keyboards)
            new KeyBinding { Command = IncreaseCommand, Key = Key.OemPeriod }, // . (period) key
            new KeyBinding { Command = DecreaseCommand, Key = Key.OemComma }, // , (comma) key
            new KeyBinding { Command = RotateRightCommand, Key = Key.OemPeriod, Modifiers = ModifierKeys.Control }, // Ctrl + . (period) key
            new KeyBinding { Command = RotateLeftCommand, Key = Key.OemComma, Modifiers = ModifierKeys.Control }, // Ctrl + , (comma) key

            // ** keys with no corresponding entry in the Main Menu (TRANSLATED for Spanish keyboards)
            new KeyBinding { Command = DecreaseBrushSoftnessCommand, Key = Key.OemComma, Modifiers = ModifierKeys.Shift }, // Shift + , and . (comma and period) keys
            new KeyBinding { Command = IncreaseBrushSoftnessCommand, Key = Key.OemPeriod, Modifiers = ModifierKeys.Shift }
        };

        return inputBindings;
    }

    /// <summary>
    /// Only Oem2 triggers quick compare on key release; other keys pass through unhandled.
    /// </summary>
    protected override void QuickCompareKeyUpExecute(KeyEventArgs e)
    {
        if (e.Key == Key.Oem2)
        {
            QuickCompare(e);
            // Handled is set only after QuickCompare returns, so an exception there leaves the
            // event unhandled.
            e.Handled = true; // suppress default event action
        }
    }
}
