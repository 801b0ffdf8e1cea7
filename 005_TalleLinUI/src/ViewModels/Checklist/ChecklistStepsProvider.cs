/*
 * Builds the steps that must all be done for the checklist to count as complete: four shared
 * steps, then ApplyToPhotoshop for the Photoshop plugin (five in total) or CopyEdits and Export
 * otherwise (six in total). Each call returns a new list.
 */
using System.Collections.Generic;

namespace TalleLin.UI.ViewModels.Checklist
{
    public static class ChecklistStepsProvider
    {
        public static List<ChecklistStepType> GetRequiredSteps(bool isPSPlugin)
        {
            var steps = new List<ChecklistStepType>
            {
                ChecklistStepType.ImportFirstImage,
                ChecklistStepType.RemoveSkinBlemishes,
                ChecklistStepType.EnhanceEyes,
                ChecklistStepType.RemoveDarkCircles
            };

            if (isPSPlugin)
            {
                steps.Add(ChecklistStepType.ApplyToPhotoshop);
            }
            else
            {
                steps.Add(ChecklistStepType.CopyEdits);
                steps.Add(ChecklistStepType.Export);
            }

            return steps;
        }
    }
}
