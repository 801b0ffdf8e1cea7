/*
 * Builds the shortcuts view model that matches the interface language. The constructor stores
 * seven dependencies and reads the current translation. GetShortcutsViewModel switches on that
 * translation's language and passes the same seven dependencies, in the same order, to a
 * language-specific view model type. Any language without its own arm gets the plain
 * ShortcutsViewModel.
 */
using Common.Localizer;
using Common.Localizer.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.ViewModels;
using Prism.Events;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Managers;
using FenteNo.DAM.AppBase.ViewModels;
using FenteNo.DAM.Core.Interfaces.Onboarding;
using Common.Infrastructure.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Models;

namespace FenteNo.DAM.AppBase.Factories
{
    public class ShortcutsViewModelFactory : IShortcutsViewModelFactory
    {
        /// <summary>
        /// Snapshot of the translation taken in the constructor; its Language alone decides which
        /// view model type is built.
        /// </summary>
        private readonly ITranslationData _currentTranslation;

        private readonly IEventAggregator _eventAggregator;

        private readonly INavigationManager _navigationManager;

        private readonly IDispatcher _dispatcher;

        private readonly IImageComposerStorage _composerStorage;

        private readonly IInstrumentCollapser _instrumentCollapser;

        private readonly IRightPanelNavigationModel _rightPanelNavigationModel;

        private readonly IOnboardingService _onboardingService;

        public ShortcutsViewModelFactory(
             IEventAggregator eventAggregator,
             IDispatcher dispatcher,
             IImageComposerStorage composerStorage,
             IInstrumentCollapser collapser,
             IRightPanelNavigationModel rightPanelNavigationModel,
             IOnboardingService onboardingService,
             INavigationManager navigationManager)
        {
            // Only the first three dependencies go through OrThrowIfNull; the other four are
            // stored exactly as passed, so a null one reaches the created view models unchecked.
            _eventAggregator = eventAggregator.OrThrowIfNull(nameof(eventAggregator));
            _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
            _composerStorage = composerStorage.OrThrowIfNull(nameof(composerStorage));
            _instrumentCollapser = collapser;
            _rightPanelNavigationModel = rightPanelNavigationModel;
            _onboardingService = onboardingService;
            _navigationManager = navigationManager;

            // The language is read only once, here, so a language change after this factory exists
            // does not change which type GetShortcutsViewModel returns.
            _currentTranslation = Translator.Instance.GetCurrentTranslation();
        }

        /// <summary>
        /// A new instance is built on every call, so callers never share a view model. For example,
        /// fr returns ShortcutsFrViewModel, while a language with no arm hits the discard and gets
        /// ShortcutsViewModel.
        /// </summary>
        public IShortcutsViewModel GetShortcutsViewModel() =>
        _currentTranslation.Language switch
        {
            Common.Localizer.Enums.TranslationLanguagesEnum.de => new ShortcutsDeViewModel(_eventAggregator, _dispatcher, _composerStorage, _instrumentCollapser, _rightPanelNavigationModel, _onboardingService, _navigationManager),
            Common.Localizer.Enums.TranslationLanguagesEnum.fr => new ShortcutsFrViewModel(_eventAggregator, _dispatcher, _composerStorage, _instrumentCollapser, _rightPanelNavigationModel, _onboardingService, _navigationManager),
            Common.Localizer.Enums.TranslationLanguagesEnum.it => new DefaultShortcutsItViewModel(_eventAggregator, _dispatcher, _composerStorage, _instrumentCollapser, _rightPanelNavigationModel, _onboardingService, _navigationManager),
            Common.Localizer.Enums.TranslationLanguagesEnum.es => new ShortcutsEsViewModel(_eventAggregator, _dispatcher, _composerStorage, _instrumentCollapser, _rightPanelNavigationModel, _onboardingService, _navigationManager),
            _ => new ShortcutsViewModel(_eventAggregator, _dispatcher, _composerStorage, _instrumentCollapser, _rightPanelNavigationModel, _onboardingService, _navigationManager),
        };
    }
}
