using System;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.Interfaces.Tutorial;

namespace TalleLin.EducationCenter.ViewModels;

/// <summary>
/// Defines a tutorial step to execute code for show edits.
/// </summary>
public class ShowEditsStep : IElementStep
{
    readonly IHintExecutor _hintExecutor;

    /// <summary>
    /// Occurs  when step is executed.
    /// </summary>
    public event Action StepExecuted;

    /// <summary>
    /// Initializes a new instance of the <see cref="ShowEditsStep"/> class.
    /// </summary>
    /// <param name="hintExecutor">Instance of <see cref="IHintExecutor"/> class.</param>
    public ShowEditsStep(IHintExecutor hintExecutor)
    {
        // Has no completion hook; this step is never marked done by itself and only offers
        // navigation.
        _hintExecutor = hintExecutor;
    }

    /// <inheritdoc />
    public void HookElement()
    {
    }

    /// <inheritdoc />
    public void UnHookElement()
    {
    }

    /// <inheritdoc />
    public void NavigateTo()
    {
        _hintExecutor.NavigateToEdits();
    }
}
