/*
 * Runs the tutorial in the editor: SetLoadedImage decides tutorial mode, replaces the current
 * scenario and announces it through ScenarioChanged. While a scenario is active, the service
 * listens to the render manager's grid size, scale, position and fit-to-screen changes and
 * recalculates every hint's position on each one, and it stops listening when the scenario is
 * cleared. The other calls pass straight through to the scenario loader.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Web.Licensing;
using FenteNo.DAM.Core.Interfaces.Tutorial;
using TalleLin.EducationCenter.Interfaces;
using TalleLin.EducationCenter.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Unity;

namespace TalleLin.EducationCenter.Services
{
    public class TutorialService : ITutorialService
    {
        #region fields
        private readonly IScenarioLoaderService _scenarioLoaderService;
        private readonly TutorialModel _model;
        private readonly IRenderManager _renderManager;
        private readonly ILicenseChecker _licenseChecker;
        private bool _isTutorialMode;
        private IScenarioViewModel _currentScenario;
        /// <summary>
        /// Images grid width in pixels below which hints switch to compact size.
        /// </summary>
        private readonly double _compactImageGridWidth = 720;
        #endregion
        #region properties
        public bool IsTutorialMode { get { return _isTutorialMode; } }
        #endregion
        #region events
        public event Action ScenarioFinished;
        public event Action CleanData;
        public event Action<IScenarioViewModel> ScenarioChanged;
        #endregion
        #region constructors
        [InjectionConstructor]
        public TutorialService(IScenarioLoaderService scenarioLoaderService, IRenderManager renderManager, ILicenseChecker licenseChecker)
        {
            _scenarioLoaderService = scenarioLoaderService;
            _model = new TutorialModel(scenarioLoaderService);
            _renderManager = renderManager;
            _licenseChecker = licenseChecker;
        }
        #endregion
        #region methods
        public IEnumerable<IScenarioInfo> CopyImagesToTutorialDirectory() => _model.CopyImagesToTutorialDirectory();

        public void SetLoadedImage(bool isImageTutorial = false, int? tutorialId = default)
        {
            // A lite license never reports tutorial mode, yet the scenario is still chosen from
            // isImageTutorial alone, so IsTutorialMode can be false while a scenario is current.
            _isTutorialMode =  isImageTutorial && !_licenseChecker.IsLiteVersion;
            SetCurrentScenario(isImageTutorial, tutorialId);
        }

        public void AddPreloadedResources()
        {
            _scenarioLoaderService.AddPreloadedResources();
        }
        public bool TutorialUpdateIsNeeded() => _scenarioLoaderService.TutorialUpdateIsNeeded();
        public string GetTutorialFolder() => _scenarioLoaderService.GetTutorialFolder();

        private void InitCurrentScenario(int? tutorialId)
        {
            _currentScenario = LoadScenario(tutorialId);
            if (_currentScenario != null)
            {
                // Positions are calculated before hooking so that hints are placed at once; a null
                // scenario from an unknown id subscribes to nothing.
                CalculateScenarioPositions();
                _renderManager.ImagesGridSizeChanged += OnImagesGridSizeChanged;
                _renderManager.ScaleChanged += OnScaleChanged;
                _renderManager.PositionChanged += OnPositionChanged;
                _renderManager.FitToScreenScaleChanged += OnFitToScreenScaleChanged;
                _currentScenario.HookInterfaceElements();
            }
        }

        private void OnImagesGridSizeChanged(Size size)
        {
            CalculateScenarioPositions();
        }

        private void OnScaleChanged(double scale)
        {
            CalculateScenarioPositions();
        }

        private void CleanCurrentScenario()
        {
            // Removes exactly the handlers that InitCurrentScenario added, and because
            // SetCurrentScenario calls this first, switching scenarios never stacks duplicate
            // handlers.
            if (_currentScenario != null)
            {
                _renderManager.ImagesGridSizeChanged -= OnImagesGridSizeChanged;
                _renderManager.ScaleChanged -= OnScaleChanged;
                _renderManager.PositionChanged -= OnPositionChanged;
                _renderManager.FitToScreenScaleChanged -= OnFitToScreenScaleChanged;
                _currentScenario.UnHookInterfaceElements();
            }
            _currentScenario = null;
        }

        private void OnFitToScreenScaleChanged(double obj)
        {
            CalculateScenarioPositions();
        }

        private void OnPositionChanged(Point point)
        {
            CalculateScenarioPositions();
        }

        private void CalculateScenarioPositions()
        {
            var hints = _currentScenario?.Hints.OrEmptyIfNull().ToList();
            // For example, a grid 640 pixels wide is below 720, so every hint uses compact size;
            // at 720 or more, hints use normal size. Compact size is set on all hints before any
            // position is calculated.
            var useCompactSize = _renderManager.ImageState.ImageStateInfo.ImagesGridSize.Width < _compactImageGridWidth;
            hints.ForEach(hint => hint.SetUseCompactSize(useCompactSize));
            hints.ForEach(hint => hint.CalculatePosition());
        }
        private void RaiseScenarioChanged(IScenarioViewModel scenarioModel)
        {
            ScenarioChanged?.Invoke(scenarioModel);
        }
        private void SetCurrentScenario(bool isTutorialMode, int? tutorialId)
        {
            // Clears first, so a call with isTutorialMode false leaves no scenario and raises
            // ScenarioChanged with null.
            CleanCurrentScenario();
            if (isTutorialMode)
            {
                InitCurrentScenario(tutorialId);
            }
            RaiseScenarioChanged(_currentScenario);
        }

        private IScenarioViewModel LoadScenario(int? tutorialId)
        {
            return _model.LoadScenario(tutorialId);
        }
        #endregion
    }
}
