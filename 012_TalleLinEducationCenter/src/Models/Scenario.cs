/*
 * Describes one tutorial scenario as read from scenario.json by the loader's JSON deserializer,
 * whose default options match keys to these property names case-sensitively.
 */
using System.Collections.Generic;

namespace TalleLin.EducationCenter.Models
{
    public class Scenario
    {
        public List<Hint> Hints { get; set; }
        public string Name { get; set; }
        public string ImageFileName { get; set; }
        public string OriginalFileName { get; set; }
        public string ImageFileState { get; set; }
        public int Id { get; set; }
        public IEnumerable<string> StateResources { get; set; }
    }
}
