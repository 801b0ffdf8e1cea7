using System;
using FenteNo.DAM.Core.Interfaces.Tutorial;

namespace TalleLin.EducationCenter.ViewModels;

/// <summary>
/// Defines Only Text tutorial step
/// </summary>
public class OnlyTextStep : IElementStep
{
    /// <summary>
    /// Occurs when step is executed.
    /// </summary>
    public event Action StepExecuted;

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
    }
}
