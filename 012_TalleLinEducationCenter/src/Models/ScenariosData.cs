/*
 * Root of scenario.json: the scenario list and the version that names the tutorial folder.
 */
using System.Collections.Generic;

namespace TalleLin.EducationCenter.Models
{
    public class ScenariosData
    {
        public List<Scenario> Scenarios { get; set; }
        public int Version { get; set; }
    }
}
