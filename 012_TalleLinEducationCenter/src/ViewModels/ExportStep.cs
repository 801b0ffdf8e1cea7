using System;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.Interfaces.Tutorial;

namespace TalleLin.EducationCenter.ViewModels;

/// <summary>
/// Defines a tutorial step to execute code for export.
/// </summary>
public class ExportStep : IElementStep
{
    readonly IHintExecutor _hintExecutor;
    bool _isHook;

    /// <summary>
    /// Occurs  when step is executed.
    /// </summary>
    public event Action StepExecuted;

    /// <summary>
    /// Initializes a new instance of the <see cref="ExportStep"/> class.
    /// </summary>
    /// <param name="hintExecutor">Instance of <see cref="IHintExecutor"/> class.</param>
    public ExportStep(IHintExecutor hintExecutor)
    {
        _hintExecutor = hintExecutor;
    }

    /// <inheritdoc />
    public void HookElement()
    {
        UnHookElement();
        // Export completion is signalled by the executor's HookExport event, not by navigation.
        _hintExecutor.HookExport += OnExportFinished;
        _isHook = true;
    }

    void OnExportFinished()
    {
        // Guards against a raise that arrives after unhooking, so the step fires at most once per
        // hook.
        if (_isHook)
        {
            // Detach before notifying so listeners see the step already unhooked.
            UnHookElement();
            StepExecuted?.Invoke();
        }
    }

    /// <inheritdoc />
    public void UnHookElement()
    {
        if (_isHook)
        {  
            _hintExecutor.HookExport -= OnExportFinished;
            _isHook = false;
        }
    }

    /// <inheritdoc />
    public void NavigateTo()
    {
        _hintExecutor.NavigateToExport();
    }
}
