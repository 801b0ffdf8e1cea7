using System.Collections.Generic;

namespace Common.Settings
{
    /// <summary>
    /// The getting-started checklist's completed steps, by name, and whether it is finished.
    /// </summary>
    public class ChecklistSettings
    {
        public bool IsChecklistCompleted { get; set; }

        public List<string> CompletedSteps { get; set; } = new List<string>();
    }
}
