/*
 * Declares what a scenario loader must provide, from fetching a scenario view model by id to
 * reporting the tutorial folder path.
 */
using System.Collections.Generic;
using FenteNo.DAM.Core.Interfaces.Tutorial;

namespace TalleLin.EducationCenter.Interfaces;

public interface IScenarioLoaderService
{
    IScenarioViewModel GetScenarioById(int id);
    IEnumerable<IScenarioInfo> CopyImagesToTutorialDirectory();
    bool TutorialUpdateIsNeeded();
    void AddPreloadedResources();
    string GetTutorialFolder();
}
