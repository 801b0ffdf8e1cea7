/*
 * Defines the checklist steps and a tracker that reports and records their completion. Each step
 * carries a Description attribute with a snake_case key, and StepCompleted handlers return a Task
 * so subscribers can do asynchronous work.
 */
using System;
using System.Threading.Tasks;

namespace TalleLin.UI.ViewModels.Checklist;

public enum ChecklistStepType
{
    /// <summary>
    /// Values are explicit, so reordering members keeps each step's number.
    /// </summary>
    [System.ComponentModel.Description("import_project")]
    ImportFirstImage = 0,
    [System.ComponentModel.Description("remove_blemishes")]
    RemoveSkinBlemishes = 1,
    [System.ComponentModel.Description("eye_enhancement")]
    EnhanceEyes = 2,
    [System.ComponentModel.Description("remove_dark_circles")]
    RemoveDarkCircles = 3,
    [System.ComponentModel.Description("copy_edits")]
    CopyEdits = 4,
    [System.ComponentModel.Description("export_result")]
    Export = 5,
    [System.ComponentModel.Description("apply_result")]
    ApplyToPhotoshop = 6
}

public interface IChecklistProgressTracker
{
    bool IsChecklistCompleted { get; }
    bool IsStepCompleted(ChecklistStepType step);
    void MarkStepCompleted(ChecklistStepType step);
    event Func<ChecklistStepType, System.Threading.Tasks.Task> StepCompleted;
}
