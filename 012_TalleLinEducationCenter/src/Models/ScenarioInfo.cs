/*
 * Reports where a scenario's image was copied to, along with its id and state file names, as
 * returned by the tutorial image copy.
 */
using FenteNo.DAM.Core.Interfaces.Tutorial;
using System.Collections.Generic;

namespace TalleLin.EducationCenter.Models
{
    public class ScenarioInfo : IScenarioInfo
    {
        public string ImageFile { get; set; }
        public int Id { get; set; }
        public string ImageFileState { get; set; }
        public IEnumerable<string> StateResources { get; set; }
    }
}
