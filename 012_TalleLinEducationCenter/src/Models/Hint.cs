/*
 * Holds one tutorial hint as read from the scenario JSON: its position in pixels, help text and
 * the names that choose and configure its step.
 */
using System.Windows;

namespace TalleLin.EducationCenter.Models
{
    public class Hint
    {
        public Point HintPositionInPixel { get; set; }
        public string HintName { get; set; }
        public string HelpInfo { get; set; }
        public string HintType { get; set; }
        public string HintFilter { get; set; }
        public string HintEffectName { get; set; }
        public string HintParamName { get; set; }
    }
}
