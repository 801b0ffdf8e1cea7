/*
 * Acts as the tutorial service in plugin mode: it never enters tutorial mode, returns an empty
 * image list and an empty folder path, and reports that no update is needed; its other methods do
 * nothing.
 */
using FenteNo.DAM.Core.Interfaces.Tutorial;
using System;
using System.Collections.Generic;
using Unity;

namespace TalleLin.EducationCenter.Services
{
    public class PluginTutorialService : ITutorialService
    {
        #region properties
        public bool IsTutorialMode { get { return false; } }
        #endregion
        #region events
        /// <summary>
        /// Present for the interface; nothing in this class raises it.
        /// </summary>
        public event Action<IScenarioViewModel> ScenarioChanged;
        #endregion
        #region constructors
        [InjectionConstructor]
        public PluginTutorialService()
        {
        }
        #endregion
        #region methods
        public IEnumerable<IScenarioInfo> CopyImagesToTutorialDirectory() => new List<IScenarioInfo>();
        public bool TutorialUpdateIsNeeded() => false;
        public void AddPreloadedResources() { }
        public void SetLoadedImage(bool isImageTutorial = false, int? tutorialId = default) { }
        public string GetTutorialFolder() => string.Empty;
        #endregion
    }
}
