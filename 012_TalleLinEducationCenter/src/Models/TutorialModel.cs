/*
 * Thin wrapper that passes scenario lookups and the image copy through to the injected scenario
 * loader.
 */
using FenteNo.DAM.Core.Interfaces.Tutorial;
using TalleLin.EducationCenter.Interfaces;
using System.Collections.Generic;

namespace TalleLin.EducationCenter.Models
{
    public class TutorialModel
    {
        private readonly IScenarioLoaderService _scenarioLoaderService;

        public TutorialModel(IScenarioLoaderService scenarioLoaderService)
        {
            _scenarioLoaderService = scenarioLoaderService;
        }

        internal IScenarioViewModel LoadScenario(int? id)
        {
            // A null id becomes -1, so the loader returns a scenario whose Id is -1 if one exists,
            // and null otherwise.
            return _scenarioLoaderService.GetScenarioById(id ?? -1);
        }

        public IEnumerable<IScenarioInfo> CopyImagesToTutorialDirectory()
        {
            return _scenarioLoaderService.CopyImagesToTutorialDirectory();
        }
    }
}
