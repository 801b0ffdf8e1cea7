using System;
using System.Collections.Generic;

namespace FenteNo.DAM.Core.Interfaces.Tutorial
{
    /// <summary>
    /// The tutorials: whether one runs, which scenario is current, and the tutorial images of the
    /// catalog.
    /// </summary>
    public interface ITutorialService
    {
        bool IsTutorialMode { get; }

        event Action<IScenarioViewModel> ScenarioChanged;

        IEnumerable<IScenarioInfo> CopyImagesToTutorialDirectory();

        void SetLoadedImage(bool isImageTutorial = false, int? tutorialId = default);

        void AddPreloadedResources();

        bool TutorialUpdateIsNeeded();

        string GetTutorialFolder();
    }
}
