/*
 * Builds the hint view models for one tutorial scenario and switches all of their steps on and off
 * together. A scenario with a hint list gets one HintViewModel per hint, each with a step from the
 * factory; a scenario without one keeps its image state and state resources and gets a single
 * ShowMeEditsHintViewModel instead. HookInterfaceElements arms only steps not yet executed, and
 * UnHookInterfaceElements disarms every step and clears every executed flag, so the next hook
 * starts the scenario over.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Common.Core.Interfaces;
using Common.Localizer.Helpers;
using Common.MVVM;
using FenteNo.DAM.Core.Interfaces.Tutorial;
using TalleLin.EducationCenter.Models;

namespace TalleLin.EducationCenter.ViewModels;

/// <inheritdoc cref="IScenarioViewModel" />
public class ScenarioViewModel : ObservableItem, IScenarioViewModel
{
    readonly IRenderManager _renderManager;
    readonly ElementStepFactory _elementStepFactory;

    ObservableCollection<IHintViewModel> _hints;

    public string Name { get; set; }

    public string ImageFileName { get; set; }

    public string OriginalFileName { get; set; }

    public string ImageFileState { get; set; }

    public int Id { get; set; }

    public IEnumerable<string> StateResources { get; set; }

    public ObservableCollection<IHintViewModel> Hints
    {
        get => _hints;
        set => SetProperty(ref _hints, value);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ScenarioViewModel" /> class.
    /// </summary>
    /// <param name="scenario">Instance of the <see cref="Scenario"/> class.</param>
    /// <param name="elementStepFactory">Instance of the <see cref="ElementStepFactory"/> class.</param>
    /// <param name="renderManager">Instance of the <see cref="IRenderManager" /> class.</param>
    public ScenarioViewModel(Scenario scenario, ElementStepFactory elementStepFactory, IRenderManager renderManager)
    {
        _renderManager = renderManager;
        _elementStepFactory = elementStepFactory;
            
        // Hints is created only inside this branch, so for a null scenario it stays null along
        // with every other property.
        if (scenario != null)
        {
            Name = scenario.Name;
            ImageFileName = scenario.ImageFileName;
            OriginalFileName = scenario.OriginalFileName;
            Id = scenario.Id;
            Hints = new ObservableCollection<IHintViewModel>();
            // ImageFileState and StateResources are filled only for a scenario without hints, the
            // case that shows edits.
            if (scenario.Hints != null)
            {
                // Hint view models are added in the order of the scenario's list.
                scenario.Hints.ForEach(hint => Hints.Add(CreateHintViewModel(hint)));
            }
            else
            {
                ImageFileState = scenario.ImageFileState;
                StateResources = scenario.StateResources;
                Hints.Add(CreateShowMeEditsHintViewModel());
            }
        }
    }

    HintViewModel CreateHintViewModel(Hint hint)
    {
        return new HintViewModel(
            hint,
            _elementStepFactory.Create(hint),
            _renderManager);
    }

    HintViewModel CreateShowMeEditsHintViewModel()
    {
        // The factory receives this built hint like any loaded one; its zero position is not used
        // for placement, because ShowMeEditsHintViewModel computes its own point, and no HintName
        // is set, so Name stays null.
        var showMeEditsHint = new Hint
        {
            HelpInfo = "Show Me Edits".Translate(),
            HintPositionInPixel = new Point(),
            HintType = "showEdits"
        };

        return new ShowMeEditsHintViewModel(
            showMeEditsHint,
            _elementStepFactory.Create(showMeEditsHint),
            _renderManager);
    }

    /// <inheritdoc />
    public void HookInterfaceElements()
    {
        foreach (IHintViewModel hint in Hints)
        {
            // Steps already executed stay unhooked so a finished hint is not armed again; hints
            // without a step are skipped.
            if (hint.ElementStep != null && !hint.IsExecuted)
            {
                hint.ElementStep.HookElement();
            }
        }
    }

    /// <inheritdoc />
    public void UnHookInterfaceElements()
    {
        foreach (IHintViewModel hint in Hints)
        {
            hint.ElementStep?.UnHookElement();
            // Clearing the flag lets hints show again and lets the next HookInterfaceElements arm
            // every step.
            hint.IsExecuted = false;
        }
    }
}
