/*
 * Turns keyboard input into application commands for the photo library and image editing views.
 * The constructor takes command managers from the two mediator containers, wraps their commands as
 * DelegateCommand properties and publishes the fixed shortcuts through KeyBindings.
 * LastKeyDownChangedCommand and LastKeyUpChangedCommand receive raw key events and route arrows,
 * paging keys, Space, Alt, Escape, Enter, Ctrl+A and quick compare by hand. A second set of
 * bindings, which depends on an image composer, is matched on key down only after the composer
 * storage reports a loaded composer. Three flags gate the manual key handling: whether key
 * bindings are enabled (off while a progress display is shown), whether onboarding is visible and
 * whether a composer is loaded. Many CanExecute checks read the current module from the navigation
 * manager at call time, so one key can run different commands in different views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.StudioLightEvents;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.CommandManagers;
using Common.MVVM;
using Common.MVVM.Commands;
using Common.UI.Events.KeyDownEvents;
using Common.WebBrowser.Helpers;
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Onboarding;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Mediators;
using Unity;

namespace FenteNo.DAM.AppBase.ViewModels
{
    public class ShortcutsViewModel : ObservableItem, IShortcutsViewModel
    {
        #region Private Fields

        /// <summary>
        /// These command managers are read from the DAM and common mediator containers in the
        /// constructor rather than injected, and the rest of the class only reads them.
        /// </summary>
        private readonly PanelsVisibilityCommandManager _panelsVisibilityCommandManager;
        private readonly ImageCommandManager _commonImageCommands;
        private readonly AttributesCommandManager _attributeCommands;
        private readonly GalleryCommandManager _galleryCommands;
        private readonly ContentCommandManager _contentCommands;
        private readonly FilesCommandManager _fileCommands;
        private readonly PresetsCommandManager _presetsCommandManager;
        private readonly DAMHistoryCommandManager _damHistoryCommands;
        private readonly DAMFilesCommandManager _damFilesCommandManager;
        private readonly NodeCommandManager _nodeCommandManager;
        private readonly ToolsCommandManager _toolsCommandManager;
        /// <summary>
        /// Queried at call time by most CanExecute methods and key handlers to learn the current
        /// module, so the same command can behave differently after navigation.
        /// </summary>
        private readonly INavigationManager _navigationManager;
        private readonly ModesCommandManager _modesCommandManager;
        private readonly MaskCommandManager _maskCommandManager;
        private readonly ProjectsCommandManager _projectsCommandManager;
        private readonly IOnboardingService _onboardingService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDispatcher _dispatcher;
        /// <summary>
        /// Supplies the current image composer and the ComposerChanged and ComposerLoading events
        /// that drive _isComposerLoaded. The constructor subscribes through it without a null
        /// check, so it must not be null, even though later reads use the ?. operator.
        /// </summary>
        private readonly IImageComposerStorage _composerStorage;
        private readonly IInstrumentCollapser _instrumentCollapser;
        /// <summary>
        /// Its IsRightPanelVisible result decides what both Delete and Enter do.
        /// </summary>
        private readonly IRightPanelNavigationModel _rightPanelNavigationModel;

        /// <summary>
        /// Built once in the constructor by InitializeKeyBindings. The composer-dependent bindings
        /// are not part of it; they are matched by hand on key down.
        /// </summary>
        private InputBindingCollection _keyBindings;
        /// <summary>
        /// Mirrors the onboarding service's visibility. While it is true, ShouldSkipKeyProcessing
        /// marks every raw key event handled and stops it.
        /// </summary>
        private bool _isOnboardingActive;
        /// <summary>
        /// Cleared when ShowProgress is published and set again on HideProgress. The manual key
        /// handlers check it before acting.
        /// </summary>
        private bool _isKeyBindingsEnabled;
        /// <summary>
        /// False until the first ComposerChanged and false again whenever loading starts, so
        /// composer-dependent keys and quick compare are ignored at startup and during each load.
        /// </summary>
        private bool _isComposerLoaded;
        private DelegateCommand<KeyEventArgs> _lastKeyDownChangedCommand;
        private DelegateCommand<KeyEventArgs> _lastKeyUpChangedCommand;
        /// <summary>
        /// Resolved from the container on first use by GetLayerName and kept for later calls.
        /// </summary>
        private ICacheManager _cacheManager;

        #endregion

        #region Public Properties

        public DelegateCommand IncreaseCommand { get; private set; }

        public DelegateCommand DecreaseCommand { get; private set; }

        public DelegateCommand DecreaseBrushSoftnessCommand { get; private set; }

        public DelegateCommand IncreaseBrushSoftnessCommand { get; private set; }

        public DelegateCommand SetUnrated { get; private set; }

        public DelegateCommand SetOneStar { get; private set; }

        public DelegateCommand SetTwoStar { get; private set; }

        public DelegateCommand SetThreeStar { get; private set; }

        public DelegateCommand SetFourStar { get; private set; }

        public DelegateCommand SetFiveStar { get; private set; }

        public DelegateCommand SetRedLabel { get; private set; }

        public DelegateCommand SetYellowLabel { get; private set; }

        public DelegateCommand SetGreenLabel { get; private set; }

        public DelegateCommand SetBlueLabel { get; private set; }

        public DelegateCommand SetFlagged { get; private set; }

        public DelegateCommand RejectOrToggleModeCommand { get; private set; }

        public DelegateCommand SetUnflagged { get; private set; }

        public DelegateCommand ShowInExplorerCommand { get; private set; }

        public DelegateCommand CloseApp { get; }

        public DelegateCommand SwitchView { get; private set; }

        public DelegateCommand SwitchZoom { get; private set; }

        public DelegateCommand NavigateToPrevImage { get; private set; }

        public DelegateCommand NavigateToNextImage { get; private set; }

        public DelegateCommand NavigateToUpperImage { get; private set; }

        public DelegateCommand NavigateToLowerImage { get; private set; }

        public DelegateCommand NavigateToFirstInRowImage { get; private set; }

        public DelegateCommand NavigateToLastInRowImage { get; private set; }

        public DelegateCommand NavigateToFirstImage { get; private set; }

        public DelegateCommand NavigateToLastImage { get; private set; }

        public DelegateCommand NavigateToPageUpImage { get; private set; }

        public DelegateCommand NavigateToPageDownImage { get; private set; }

        public DelegateCommand ZoomOut { get; private set; }

        public DelegateCommand ZoomIn { get; private set; }

        public DelegateCommand Undo { get; private set; }

        public DelegateCommand Redo { get; private set; }

        public DelegateCommand NavigateToNextLook { get; private set; }

        public DelegateCommand NavigateToPrevLook { get; private set; }

        public DelegateCommand SelectAll { get; private set; }

        public DelegateCommand DeselectAll { get; private set; }

        public DelegateCommand OpenImageCommand { get; private set; }

        public DelegateCommand ExportCommand { get; private set; }

        public DelegateCommand PrintImageCommand { get; private set; }

        public DelegateCommand SyncAdjustmentCommand { get; private set; }

        public DelegateCommand CropCommand { get; private set; }

        public DelegateCommand ApplyCropCommand { get; private set; }

        public DelegateCommand DiscardCropCommand { get; private set; }

        public DelegateCommand DodgeAndBurnCommand { get; private set; }

        public DelegateCommand EssentialsCommand { get; private set; }

        public DelegateCommand EraseAndCloneCommand { get; private set; }

        public DelegateCommand InfoCommand { get; private set; }

        public DelegateCommand MaskingCommand { get; private set; }

        public DelegateCommand ReshapeCommand { get; private set; }

        public DelegateCommand CreativeCommand { get; private set; }

        public DelegateCommand RetouchCommand { get; private set; }

        public DelegateCommand PresetsCommand { get; private set; }

        public DelegateCommand RadialModeCommand { get; private set; }

        public DelegateCommand CreateLinearGradientMaskCommand { get; private set; }

        public DelegateCommand CreateBrushMaskCommand { get; private set; }

        public DelegateCommand InvertLayerMaskCommand { get; private set; }

        public DelegateCommand ColorPickerCommand { get; private set; }

        public DelegateCommand SelectProjectCommand { get; private set; }

        public DelegateCommand DeleteProjectCommand { get; private set; }

        /// <summary>
        /// Receives raw key down events, which LastKeyDownChangedCommandExecute handles, covering
        /// keys and module-dependent cases that static KeyBindings cannot express.
        /// </summary>
        public DelegateCommand<KeyEventArgs> LastKeyDownChangedCommand
        {
            get => _lastKeyDownChangedCommand;
            private set => SetProperty(ref _lastKeyDownChangedCommand, value);
        }

        public DelegateCommand<KeyEventArgs> LastKeyUpChangedCommand
        {
            get => _lastKeyUpChangedCommand;
            private set => SetProperty(ref _lastKeyUpChangedCommand, value);
        }

        public DelegateCommand NewProjectCommand { get; private set; }

        public DelegateCommand RemoveFromCatalogCommand { get; private set; }

        public DelegateCommand CopyAdjustmentCommand { get; private set; }

        public DelegateCommand PasteAdjustmentCommand { get; private set; }

        public DelegateCommand ResetAdjustmentCommand { get; private set; }

        public DelegateCommand RotateRightCommand { get; private set; }

        public DelegateCommand RotateLeftCommand { get; private set; }

        public DelegateCommand Zoom100Command { get; private set; }

        public DelegateCommand FitToScreenCommand { get; private set; }

        public DelegateCommand ShowClippingCommand { get; private set; }

        public DelegateCommand ShowProjectsViewCommand { get; private set; }

        public DelegateCommand QuickCompareCommand { get; private set; }

        public DelegateCommand SplitCompareCommand { get; private set; }

        public DelegateCommand ShowHideFilmstripCommand { get; private set; }

        public DelegateCommand ShowPreferencesCommand { get; private set; }

        public DelegateCommand ShowHideGalleryViewCommand { get; private set; }

        public AsyncCommand RemoveCommand { get; private set; }

        public InputBindingCollection KeyBindings
        {
            get => _keyBindings;
            set => SetProperty(ref _keyBindings, value);
        }

        /// <summary>
        /// True only when key bindings are enabled and onboarding is hidden. It has no backing
        /// field, so SetIsKeyBindingsEnabled and OnOnboardingVisibilityChanged raise its change by
        /// hand.
        /// </summary>
        public bool IsShortcutsEnabled => IsKeyBindingsEnabled && !_isOnboardingActive;

        /// <summary>
        /// This setter does not itself raise IsShortcutsEnabled; SetIsKeyBindingsEnabled sets this
        /// flag and also raises that change.
        /// </summary>
        public bool IsKeyBindingsEnabled
        {
            get => _isKeyBindingsEnabled;
            set => SetProperty(ref _isKeyBindingsEnabled, value);
        }

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Only the event aggregator and dispatcher are null-checked. The composer storage and
        /// onboarding service are dereferenced at once to subscribe to their events, and the
        /// navigation manager, instrument collapser and right-panel model are used later without
        /// checks.
        /// </summary>
        public ShortcutsViewModel(
            IEventAggregator eventAggregator,
            IDispatcher dispatcher,
            IImageComposerStorage composerStorage,
            IInstrumentCollapser collapser,
            IRightPanelNavigationModel rightPanelNavigationModel,
            IOnboardingService onboardingService,
            INavigationManager navigationManager)
        {
            _eventAggregator = eventAggregator.OrThrowIfNull(nameof(eventAggregator));
            _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
            _composerStorage = composerStorage;
            _instrumentCollapser = collapser;
            _rightPanelNavigationModel = rightPanelNavigationModel;
            _navigationManager = navigationManager;

            // These subscriptions keep _isComposerLoaded in step with the storage's loading cycle.
            _composerStorage.ComposerChanged += OnComposerChanged;
            _composerStorage.ComposerLoading += OnComposerLoading;

            // A progress display disables the manual key handling until it is hidden again; see
            // OnShowProgress.
            _eventAggregator.GetEvent<ShowProgress>().Subscribe(OnShowProgress);
            _eventAggregator.GetEvent<HideProgress>().Subscribe(OnHideProgress);

            // Both containers come from the CommandMediatorContainer.Instance singleton, so the
            // managers read here are the same instances other parts of the application get from
            // it.
            IDAMCommandMediatorContainer damMediator = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            _attributeCommands = damMediator.AttributesCommands;
            _galleryCommands = damMediator.GalleryCommands;
            _contentCommands = damMediator.ContentCommands;
            _damHistoryCommands = damMediator.DamHistoryCommands;
            _presetsCommandManager = damMediator.PresetsCommands;
            _damFilesCommandManager = damMediator.DamFilesCommands;
            _nodeCommandManager = damMediator.NodeCommands;

            ICommonCommandMediatorContainer commonMediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _commonImageCommands = commonMediator.ImageCommands;
            _fileCommands = commonMediator.FilesCommands;
            _toolsCommandManager = commonMediator.ToolsCommands;
            _modesCommandManager = commonMediator.ModesCommands;
            _maskCommandManager = commonMediator.MaskCommands;
            _projectsCommandManager = commonMediator.ProjectsCommand;
            _panelsVisibilityCommandManager = commonMediator.PanelsVisibilityCommands;

            _onboardingService = onboardingService;
            // Feeds _isOnboardingActive; the handler also raises IsShortcutsEnabled.
            _onboardingService.OnboardingVisibilityChanged += OnOnboardingVisibilityChanged;

            // CloseApp is get-only, so the constructor is the only place it can be set; it is
            // bound to Ctrl+Q.
            CloseApp = _fileCommands.Close.ToDelegateCommand();

            // The commands backed by this class's own Execute/CanExecute methods.
            FitToScreenCommand = new DelegateCommand(FitToScreenExecute, FitToScreenCanExecute);
            QuickCompareCommand = new DelegateCommand(QuickCompareCommandExecute, QuickCompareCommandCanExecute);
            ShowHideFilmstripCommand = new DelegateCommand(ShowHideFilmStripCommandExecute);
            SwitchZoom = new DelegateCommand(SwitchZoomExecute, SwitchZoomCanExecute);
            Zoom100Command = new DelegateCommand(Zoom100Execute, Zoom100CanExecute);
            ZoomIn = new DelegateCommand(ZoomInExecute, ZoomInCanExecute);
            ZoomOut = new DelegateCommand(ZoomOutExecute, ZoomOutCanExecute);
            // An AsyncCommand because removing a layer first awaits the collapse of the last
            // expanded instrument.
            RemoveCommand = new AsyncCommand(RemoveExecuteAsync, RemoveCanExecute);
            LastKeyDownChangedCommand = new DelegateCommand<KeyEventArgs>(LastKeyDownChangedCommandExecute);
            LastKeyUpChangedCommand = new DelegateCommand<KeyEventArgs>(LastKeyUpChangedCommandExecute);

            // The commands that the command managers share with the menus and toolbars.
            Undo = _damHistoryCommands.Undo.ToDelegateCommand();
            Redo = _damHistoryCommands.Redo.ToDelegateCommand();
            RotateLeftCommand = _commonImageCommands.RotateLeft.ToDelegateCommand();
            RotateRightCommand = _commonImageCommands.RotateRight.ToDelegateCommand();
            ShowInExplorerCommand = _attributeCommands.ShowInExplorer.ToDelegateCommand();
            CopyAdjustmentCommand = _galleryCommands.CopyAdjustment.ToDelegateCommand();
            PasteAdjustmentCommand = _galleryCommands.PasteAdjustment.ToDelegateCommand();
            SyncAdjustmentCommand = _galleryCommands.SyncAdjustment.ToDelegateCommand();
            ResetAdjustmentCommand = _galleryCommands.ResetAdjustment.ToDelegateCommand();
            SwitchView = _galleryCommands.SwitchView.ToDelegateCommand();
            ShowHideGalleryViewCommand = _galleryCommands.NavigateToGalleryModeView.ToDelegateCommand();
            SplitCompareCommand = _contentCommands.SplitCompare.ToDelegateCommand();
            ShowClippingCommand = _toolsCommandManager.ShowHideClipping.ToDelegateCommand();
            ExportCommand = _fileCommands.Export.ToDelegateCommand();
            PrintImageCommand = _fileCommands.Print.ToDelegateCommand();
            ShowPreferencesCommand = _damFilesCommandManager.ShowPreferences.ToDelegateCommand();
            NewProjectCommand = _projectsCommandManager.CreateProject.ToDelegateCommand();
            SelectProjectCommand = _projectsCommandManager.SelectProject.ToDelegateCommand();
            DeleteProjectCommand = _projectsCommandManager.DeleteProject.ToDelegateCommand();
            ShowProjectsViewCommand = _panelsVisibilityCommandManager.ShowProjectsView.ToDelegateCommand();
            PresetsCommand = _panelsVisibilityCommandManager.ShowPresets.ToDelegateCommand();
            MaskingCommand = _panelsVisibilityCommandManager.ShowMasking.ToDelegateCommand();
            CropCommand = _modesCommandManager.Crop.ToDelegateCommand();
            ApplyCropCommand = _modesCommandManager.ApplyCrop.ToDelegateCommand();
            DiscardCropCommand = _modesCommandManager.DiscardCrop.ToDelegateCommand();
            OpenImageCommand = _damFilesCommandManager.OpenImages.ToDelegateCommand();
            RemoveFromCatalogCommand = _nodeCommandManager.RemoveImage.ToDelegateCommand();
            // Shift+[ and ] soften the clone stamp's brush in Clone & Stamp, and do nothing elsewhere.
            DelegateCommand InCloneAndStamp(MediatorCommand command) => new DelegateCommand(command.Execute,
                () => _navigationManager.IsCurrentModule(NavigationToViewEnum.CloneAndStamp) && command.CanExecute());
            // Example: in Clone & Stamp, when the manager's command can run, Shift+[ runs
            // DecreaseBrushSoftnessCnS. In any other module CanExecute is false, so the binding
            // does nothing.
            DecreaseBrushSoftnessCommand = InCloneAndStamp(_modesCommandManager.DecreaseBrushSoftnessCnS);
            IncreaseBrushSoftnessCommand = InCloneAndStamp(_modesCommandManager.IncreaseBrushSoftnessCnS);

            // [ and ] size the brush of the tool in use: the eraser's or the clone stamp's.
            MediatorCommand BrushSize(bool isIncrease) => _navigationManager.GetCurrentModule() switch
            {
                NavigationToViewEnum.Erase => isIncrease ? _modesCommandManager.IncreaseBrushSizeErase : _modesCommandManager.DecreaseBrushSizeErase,
                NavigationToViewEnum.CloneAndStamp => isIncrease ? _modesCommandManager.IncreaseBrushSizeCnS : _modesCommandManager.DecreaseBrushSizeCnS,
                _ => null,
            };
            // BrushSize is evaluated again on each CanExecute and Execute, so the command follows
            // module changes. Example: in Erase, ] runs IncreaseBrushSizeErase. In Gallery,
            // BrushSize returns null, CanExecute compares null with true and gives false, and
            // Execute does nothing.
            IncreaseCommand = new DelegateCommand(() => BrushSize(true)?.Execute(), () => BrushSize(true)?.CanExecute() == true);
            DecreaseCommand = new DelegateCommand(() => BrushSize(false)?.Execute(), () => BrushSize(false)?.CanExecute() == true);

            // The masking panel makes a brush or a linear gradient mask, or inverts the layer's mask.
            IMaskNavigator maskNavigator = IOContainer.Instance.Resolve<IMaskNavigator>();
            // The mask navigator is resolved once here. These three commands get no CanExecute, so
            // they always report enabled and the navigator decides what happens.
            CreateLinearGradientMaskCommand = new DelegateCommand(() => maskNavigator.CreateMask(NavigationToViewEnum.MaskLinearGradient));
            CreateBrushMaskCommand = new DelegateCommand(() => maskNavigator.CreateMask(NavigationToViewEnum.MaskBrush));
            InvertLayerMaskCommand = new DelegateCommand(maskNavigator.InvertLayerMask);

            // Rating, colour label and flag keys pass a fixed value to the attribute commands.
            DelegateCommand With<T>(MediatorCommand<T> command, T value) => new DelegateCommand(() => command.Execute(value), command.CanExecute);
            // The value is captured per command: SetThreeStar calls SetRating.Execute(3).
            // CanExecute is the rating command's own parameterless check, so all six rating
            // commands share the same enabled state.
            SetUnrated = With(_attributeCommands.SetRating, 0);
            SetOneStar = With(_attributeCommands.SetRating, 1);
            SetTwoStar = With(_attributeCommands.SetRating, 2);
            SetThreeStar = With(_attributeCommands.SetRating, 3);
            SetFourStar = With(_attributeCommands.SetRating, 4);
            SetFiveStar = With(_attributeCommands.SetRating, 5);
            SetRedLabel = With(_attributeCommands.SetColor, FenteNo.DAM.Infrastructure.Enums.ImageColorType.Red);
            SetYellowLabel = With(_attributeCommands.SetColor, FenteNo.DAM.Infrastructure.Enums.ImageColorType.Yellow);
            SetGreenLabel = With(_attributeCommands.SetColor, FenteNo.DAM.Infrastructure.Enums.ImageColorType.Green);
            SetBlueLabel = With(_attributeCommands.SetColor, FenteNo.DAM.Infrastructure.Enums.ImageColorType.Blue);
            SetFlagged = With(_attributeCommands.SetFlag, FenteNo.DAM.Infrastructure.Enums.ImageFlagType.Flagged);
            SetUnflagged = With(_attributeCommands.SetFlag, FenteNo.DAM.Infrastructure.Enums.ImageFlagType.Unmarked);
            // X passes the Rejected flag value to the same flag command that P and U use.
            RejectOrToggleModeCommand = With(_attributeCommands.SetFlag, FenteNo.DAM.Infrastructure.Enums.ImageFlagType.Rejected);

            // The gallery's keyboard moves, select all and deselect all go through its manager.
            GalleryManager galleryManager = IOContainer.Instance.Resolve<GalleryManager>();
            // The gallery moves have no CanExecute, so ExecuteCommand always runs them, and
            // whether a selection moves is up to the gallery manager.
            NavigateToNextImage = new DelegateCommand(() => galleryManager.SelectNextImage());
            NavigateToPrevImage = new DelegateCommand(galleryManager.SelectPreviousImage);
            NavigateToUpperImage = new DelegateCommand(galleryManager.SelectUpperImage);
            NavigateToLowerImage = new DelegateCommand(galleryManager.SelectLowerImage);
            NavigateToFirstInRowImage = new DelegateCommand(galleryManager.SelectFirstInRowImage);
            NavigateToLastInRowImage = new DelegateCommand(galleryManager.SelectLastInRowImage);
            NavigateToFirstImage = new DelegateCommand(galleryManager.SelectFirstImage);
            NavigateToLastImage = new DelegateCommand(galleryManager.SelectLastImage);
            NavigateToPageUpImage = new DelegateCommand(galleryManager.SelectPageUpImage);
            NavigateToPageDownImage = new DelegateCommand(galleryManager.SelectPageDownImage);
            SelectAll = new DelegateCommand(galleryManager.SelectAllImages);
            DeselectAll = new DelegateCommand(galleryManager.DeselectAllImages);

            // Keys work from the start; a progress display turns them off until it hides.
            IsKeyBindingsEnabled = true;
            // Must come last. Each KeyBinding keeps the command reference it is given here, so a
            // command property assigned after this call would not reach the bindings.
            InitializeKeyBindings();
        }

        #endregion Constructor

        #region Protected Methods

        /// <summary>
        /// Bracket-key bindings. GetInputBindingCollection appends them after its own list, and a
        /// derived class can replace them by overriding. Modifiers tell the same key apart: ] alone
        /// sizes the brush, Ctrl+] rotates right and Shift+] raises brush softness.
        /// </summary>
        protected virtual InputBindingCollection GetLocalizableKeyBindings()
        {
            return new InputBindingCollection
            {
                new KeyBinding { Command = IncreaseCommand, Key = Key.OemCloseBrackets },
                new KeyBinding { Command = DecreaseCommand, Key = Key.OemOpenBrackets },
                new KeyBinding { Command = RotateRightCommand, Key = Key.OemCloseBrackets, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = RotateLeftCommand, Key = Key.OemOpenBrackets, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = DecreaseBrushSoftnessCommand, Key = Key.OemOpenBrackets, Modifiers = ModifierKeys.Shift },
                new KeyBinding { Command = IncreaseBrushSoftnessCommand, Key = Key.OemCloseBrackets, Modifiers = ModifierKeys.Shift },
            };
        }

        /// <summary>
        /// These bindings are not placed in KeyBindings. LastKeyDownChangedCommandExecute rebuilds
        /// this list on every key down while a composer is loaded and runs the first entry whose
        /// key and modifiers match exactly. Example: C alone matches CropCommand and Ctrl+C matches
        /// CopyAdjustmentCommand. Entries whose command is not a DelegateCommand are skipped there.
        /// </summary>
        protected virtual InputBindingCollection GetComposerDependentKeyBindings()
        {
            return new InputBindingCollection
            {
                new KeyBinding { Command = SplitCompareCommand, Key = Key.OemSemicolon },
                new KeyBinding { Command = CopyAdjustmentCommand, Key = Key.C, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = CropCommand, Key = Key.C },
                new KeyBinding { Command = DodgeAndBurnCommand, Key = Key.D },
                new KeyBinding { Command = EssentialsCommand, Key = Key.E },
                new KeyBinding { Command = EraseAndCloneCommand, Key = Key.H },
                new KeyBinding { Command = InfoCommand, Key = Key.I },
                new KeyBinding { Command = MaskingCommand, Key = Key.M },
                new KeyBinding { Command = ReshapeCommand, Key = Key.T },
                new KeyBinding { Command = CreativeCommand, Key = Key.K },
                new KeyBinding { Command = RetouchCommand, Key = Key.R },
                new KeyBinding { Command = PresetsCommand, Key = Key.P, Modifiers = ModifierKeys.Shift },
                new KeyBinding { Command = ShowClippingCommand, Key = Key.J },
                new KeyBinding { Command = ColorPickerCommand, Key = Key.W },
            };
        }

        /// <summary>
        /// Builds the collection published through KeyBindings: the fixed list below followed by
        /// GetLocalizableKeyBindings. WPF key gestures require the held modifiers to match exactly,
        /// so pairs do not collide. Digits alone set ratings while Ctrl+0 and Ctrl+1 fit to screen
        /// or zoom to 100%. Delete alone runs RemoveCommand while Ctrl+Delete removes from the
        /// catalog. Ctrl+R shows in Explorer while Ctrl+Shift+R resets adjustments.
        /// </summary>
        protected virtual InputBindingCollection GetInputBindingCollection()
        {
            var initialKeyBindingCollection = GetLocalizableKeyBindings();

            var keyBindings = new InputBindingCollection
            {
                new KeyBinding { Command = SetFlagged, Key = Key.P },
                new KeyBinding { Command = RejectOrToggleModeCommand, Key = Key.X },
                new KeyBinding { Command = SetUnflagged, Key = Key.U },
                new KeyBinding { Command = PasteAdjustmentCommand, Key = Key.V, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = ResetAdjustmentCommand, Key = Key.R, Modifiers = ModifierKeys.Control | ModifierKeys.Shift },
                new KeyBinding { Command = NavigateToFirstInRowImage, Key = Key.Home },
                new KeyBinding { Command = NavigateToLastInRowImage, Key = Key.End },
                new KeyBinding { Command = NavigateToFirstImage, Key = Key.Home, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = NavigateToLastImage, Key = Key.End, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = NavigateToPageUpImage, Key = Key.PageUp },
                new KeyBinding { Command = NavigateToPageDownImage, Key = Key.PageDown },
                new KeyBinding { Command = ZoomIn, Key = Key.OemPlus, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = ZoomIn, Key = Key.Add, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = ZoomOut, Key = Key.OemMinus, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = ZoomOut, Key = Key.Subtract, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = SelectAll, Key = Key.A, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = DeselectAll, Key = Key.D, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = OpenImageCommand, Key = Key.O, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = ExportCommand, Key = Key.E, Modifiers = ModifierKeys.Control | ModifierKeys.Shift },
                new KeyBinding { Command = PrintImageCommand, Key = Key.P, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = SyncAdjustmentCommand, Key = Key.S, Modifiers = ModifierKeys.Control | ModifierKeys.Shift },
                new KeyBinding { Command = CreateLinearGradientMaskCommand, Key = Key.G, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = CreateBrushMaskCommand, Key = Key.B, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = InvertLayerMaskCommand, Key = Key.I, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = Undo, Key = Key.Z, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = Redo, Key = Key.Y, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = CloseApp, Key = Key.Q, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = Zoom100Command, Key = Key.D1, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = Zoom100Command, Key = Key.NumPad1, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = FitToScreenCommand, Key = Key.D0, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = FitToScreenCommand, Key = Key.NumPad0, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = ShowHideFilmstripCommand, Key = Key.OemQuestion },
                new KeyBinding { Command = NewProjectCommand, Key = Key.N, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = RemoveFromCatalogCommand, Key = Key.Delete, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = ShowInExplorerCommand, Key = Key.R, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = ShowProjectsViewCommand, Key = Key.W, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = RemoveCommand, Key = Key.Delete },
                new KeyBinding { Command = ShowPreferencesCommand, Key = Key.OemComma, Modifiers = ModifierKeys.Control },
                new KeyBinding { Command = SetUnrated, Key = Key.D0 },
                new KeyBinding { Command = SetUnrated, Key = Key.NumPad0 },
                new KeyBinding { Command = SetOneStar, Key = Key.D1 },
                new KeyBinding { Command = SetOneStar, Key = Key.NumPad1 },
                new KeyBinding { Command = SetTwoStar, Key = Key.D2 },
                new KeyBinding { Command = SetTwoStar, Key = Key.NumPad2 },
                new KeyBinding { Command = SetThreeStar, Key = Key.D3 },
                new KeyBinding { Command = SetThreeStar, Key = Key.NumPad3 },
                new KeyBinding { Command = SetFourStar, Key = Key.D4 },
                new KeyBinding { Command = SetFourStar, Key = Key.NumPad4 },
                new KeyBinding { Command = SetFiveStar, Key = Key.D5 },
                new KeyBinding { Command = SetFiveStar, Key = Key.NumPad5 },
                new KeyBinding { Command = ShowHideGalleryViewCommand, Key = Key.G }
            };

            keyBindings.AddRange(initialKeyBindingCollection);

            return keyBindings;
        }
        
        #endregion Protected Methods

        #region Private Methods
        /// <summary>
        /// Runs for Delete. With the right panel open, Studio Light gets a RemoveSelectedRequested
        /// event to handle itself. In other modules the last expanded instrument is collapsed
        /// first, then the composer's current layer is removed under the name from GetLayerName.
        /// With the panel closed, it deletes a project in the library view only; in other views
        /// nothing happens.
        /// </summary>
        private async Task RemoveExecuteAsync()
        {
            if (_rightPanelNavigationModel.IsRightPanelVisible())
            {
                if (_navigationManager.GetCurrentModule() == NavigationToViewEnum.StudioLight)
                {
                    _eventAggregator.GetEvent<RemoveSelectedRequested>().Publish();
                }
                else
                {
                    await _instrumentCollapser.CollapseLastExpandedAsync();
                    // The layer is read after the await, so it reflects the composer state once
                    // collapsing finishes. A missing composer or layer means nothing is removed.
                    ILayerModel layer = _composerStorage?.CurrentImageComposer?.CurrentLayer;

                    if (layer != null)
                    {
                        _composerStorage?.CurrentImageComposer?.RemoveLayer(layer.Id, GetLayerName(layer));
                    }
                }
            }
            else if (_navigationManager.IsCurrentModule(NavigationToViewEnum.LibraryView))
            {
                ExecuteCommand(DeleteProjectCommand);
            }
        }

        /// <summary>
        /// Fit to screen, quick compare, switch zoom and zoom 100% are allowed only when IsSIV
        /// holds and the content command's own check also passes.
        /// </summary>
        private bool FitToScreenCanExecute()
        {
            return IsSIV() && _contentCommands.FitToScreen.CanExecute();
        }

        private void FitToScreenExecute()
        {
            _contentCommands.FitToScreen.Execute();
        }

        private void QuickCompareCommandExecute()
        {
            _contentCommands.QuickCompare.Execute();
        }

        private bool QuickCompareCommandCanExecute()
        {
            return IsSIV() && _contentCommands.QuickCompare.CanExecute();
        }

        private void ShowHideFilmStripCommandExecute()
        {
            _panelsVisibilityCommandManager.FilmStripVisibilityChange.Execute();
        }

        private bool SwitchZoomCanExecute()
        {
            return IsSIV() && _contentCommands.SwitchZoomMode.CanExecute();
        }

        private void SwitchZoomExecute()
        {
            _contentCommands.SwitchZoomMode.Execute();
        }

        private bool Zoom100CanExecute()
        {
            return IsSIV() && _contentCommands.Zoom100.CanExecute();
        }

        /// <summary>
        /// True in every module except LibraryView and Gallery. The content zoom and compare
        /// commands are gated by it.
        /// </summary>
        private bool IsSIV()

        {
            return !_navigationManager.IsCurrentModule(NavigationToViewEnum.LibraryView) && !_navigationManager.IsCurrentModule(NavigationToViewEnum.Gallery);
        }

        private void Zoom100Execute()
        {
            _contentCommands.Zoom100.Execute();
        }

        /// <summary>
        /// In the gallery, Ctrl+minus uses the gallery manager's zoom command. Elsewhere it uses
        /// the content zoom command, which IsSIV still blocks in the library view.
        /// </summary>
        private bool ZoomOutCanExecute()
        {
            if (_navigationManager.IsCurrentModule(NavigationToViewEnum.Gallery))

            {
                return _galleryCommands.ZoomOut.CanExecute();
            }
            else
            {
                return IsSIV() && _contentCommands.ZoomOut.CanExecute();
            }
        }

        /// <summary>
        /// Chooses with the same module test as ZoomOutCanExecute, so the command that was checked
        /// is the one that runs, unless the module changes in between.
        /// </summary>
        private void ZoomOutExecute()
        {
            if (_navigationManager.IsCurrentModule(NavigationToViewEnum.Gallery))
            {
                _galleryCommands.ZoomOut.Execute();
            }
            else
            {
                _contentCommands.ZoomOut.Execute();
            }
        }

        /// <summary>
        /// Mirrors ZoomOutCanExecute: gallery zoom in the gallery, and content zoom only when IsSIV
        /// holds.
        /// </summary>
        private bool ZoomInCanExecute()
        {
            if (_navigationManager.IsCurrentModule(NavigationToViewEnum.Gallery))
            {
                return _galleryCommands.ZoomIn.CanExecute();
            }
            else
            {
                return IsSIV() && _contentCommands.ZoomIn.CanExecute();
            }
        }

        private void ZoomInExecute()
        {
            if (_navigationManager.IsCurrentModule(NavigationToViewEnum.Gallery))
            {
                _galleryCommands.ZoomIn.Execute();
            }
            else
            {
                _contentCommands.ZoomIn.Execute();
            }
        }

        /// <summary>
        /// Delete is allowed in Studio Light and the library view without further checks; elsewhere
        /// only if the current layer is not the base layer. A missing composer or layer counts as
        /// allowed, because null?.IsBaseLayer gives null and null != true is true. Example: in an
        /// edit module with the base layer selected, IsBaseLayer is true and Delete is disabled.
        /// </summary>
        private bool RemoveCanExecute()
        {
            var currentModule = _navigationManager.GetCurrentModule();

            return currentModule == NavigationToViewEnum.StudioLight ||
                   currentModule == NavigationToViewEnum.LibraryView ||
                   _composerStorage?.CurrentImageComposer?.CurrentLayer?.IsBaseLayer != true;
        }

        /// <summary>
        /// Runs the quick compare command for one key event, ignoring auto-repeat so holding the
        /// key does not run it again for each repeat. It also stops when key bindings are disabled.
        /// </summary>
        protected void QuickCompare(KeyEventArgs e)
        {
            if (!IsKeyBindingsEnabled || e.IsRepeat)
            {
                return;
            }

            if (QuickCompareCommand.CanExecute())
            {
                ExecuteCommand(QuickCompareCommand);
            }
        }

        /// <summary>
        /// Any ShowProgress turns manual key handling off, whatever its ProgressInfo holds.
        /// Progress displays are not counted, so the first HideProgress turns it back on.
        /// </summary>
        private void OnShowProgress(ProgressInfo obj)
        {
            SetIsKeyBindingsEnabled(false);
        }

        private void OnHideProgress()
        {
            SetIsKeyBindingsEnabled(true);
        }

        #endregion Private Methods

        #region ShortcutsRegion

        /// <summary>
        /// Public so other code can switch shortcuts off or on. It raises IsShortcutsEnabled
        /// because that property depends on this flag.
        /// </summary>
        public void SetIsKeyBindingsEnabled(bool isEnabled)
        {
            IsKeyBindingsEnabled = isEnabled;

            RaisePropertyChanged(nameof(IsShortcutsEnabled));
        }

        /// <summary>
        /// Entry point for raw key down events. The whole method is skipped during onboarding or
        /// while a text box, menu item or web browser has focus. The switch covers navigation,
        /// Space, Alt, Ctrl+A, Escape and Enter. Then, if a composer is loaded, the
        /// composer-dependent bindings are tried and, if none ran, the key goes to quick compare.
        /// That second step runs even when the switch already handled the key.
        /// </summary>
        private void LastKeyDownChangedCommandExecute(KeyEventArgs e)
        {
            if (ShouldSkipKeyProcessing(e))
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Down:
                case Key.Up:
                case Key.Left:
                case Key.Right:
                    // ArrowPressed marks the event handled itself, and only outside the library
                    // view, so in that view the arrows reach the focused controls.
                    ArrowPressed(e);
                    break;

                case Key.PageDown:
                case Key.PageUp:
                case Key.End:
                case Key.Home:
                    PagePressed(e.Key);
                    // Marked handled in every module, although PagePressed only picks a command in
                    // the library view.
                    e.Handled = true;
                    break;

                case Key.Space:
                    SetSpacePressed(true, e);
                    e.Handled = true;
                    break;

                // Alt arrives as Key.System with the real key in SystemKey; SystemKeyDown inspects
                // that.
                case Key.System:
                    SystemKeyDown(e);
                    e.Handled = true;
                    break;

                case Key.A:
                    // Exact match: Ctrl+Shift+A does not reach AKeyDown.
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        AKeyDown();
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:
                    EscapeKeyDown(e);
                    e.Handled = true;
                    break;

                case Key.Enter:
                    EnterKeyDown();
                    e.Handled = true;
                    break;
            }

            if (_isComposerLoaded)
            {
                // Keyboard.Modifiers is read at this moment, so the match uses the modifiers held
                // when the event is processed.
                KeyBinding selectedBinding = GetComposerDependentKeyBindings().OfType<KeyBinding>()
                    .FirstOrDefault(x => x.Key == e.Key && x.Modifiers == Keyboard.Modifiers);
                // When a binding runs, the method returns and quick compare is not checked for
                // this key.
                if (IsKeyBindingsEnabled && selectedBinding != null && selectedBinding.Command is DelegateCommand delegateCommand)
                {
                    ExecuteCommand(delegateCommand);
                    return;
                }

                QuickCompareKeyUpExecute(e);
            }
        }

        /// <summary>
        /// Escape first discards an active crop, then in PhotoplusView switches to the gallery
        /// view. Only when neither applies is EscapeKeyDownEvent published for other listeners.
        /// Example: Escape during a crop in PhotoplusView only discards the crop.
        /// </summary>
        private void EscapeKeyDown(KeyEventArgs e)
        {
            if (DiscardCropCommand?.CanExecute() ?? false)
            {
                ExecuteCommand(DiscardCropCommand);
                return;
            }

            if (_navigationManager.IsCurrentModule(NavigationToViewEnum.PhotoplusView))
            {
                ExecuteCommand(ShowHideGalleryViewCommand);
                return;
            }

            _eventAggregator.GetEvent<EscapeKeyDownEvent>().Publish(e);
        }

        /// <summary>
        /// Counterpart for key up. Releasing Space ends the held-Space state and may switch zoom or
        /// view, releasing Alt publishes AltKeyUpEvent, and with a composer loaded the quick
        /// compare key is handled again.
        /// </summary>
        private void LastKeyUpChangedCommandExecute(KeyEventArgs e)
        {
            if (ShouldSkipKeyProcessing(e))
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Space:
                    SetSpacePressed(false, e);
                    e.Handled = true;
                    break;

                case Key.System:
                    SystemKeyUp(e);
                    e.Handled = true;
                    break;
            }

            if (_isComposerLoaded)
            {
                QuickCompareKeyUpExecute(e);
            }
        }

        /// <summary>
        /// During onboarding the event is marked handled so no other handler acts on it. When a
        /// text input, menu item or browser has focus, it returns true but leaves the event
        /// unhandled, so the focused control still receives the key.
        /// </summary>
        public bool ShouldSkipKeyProcessing(KeyEventArgs e)
        {
            if (_isOnboardingActive)
            {
                e.Handled = true;
                return true;
            }

            return IsHandledByFocusedElement();
        }

        /// <summary>
        /// Oem5 is the quick compare key. It is checked on both key down and key up, so one press
        /// runs QuickCompare twice, once per edge, each time guarded by CanExecute.
        /// </summary>
        protected virtual void QuickCompareKeyUpExecute(KeyEventArgs e)
        {
            if (e.Key == Key.Oem5)
            {
                QuickCompare(e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only left or right Alt is published. Other system keys are ignored here, though the
        /// caller still marks them handled.
        /// </summary>
        private void SystemKeyDown(KeyEventArgs e)
        {
            if (!IsKeyBindingsEnabled || e.IsRepeat)
            {
                return;
            }

            switch (e.SystemKey)
            {
                case Key.LeftAlt:
                case Key.RightAlt:
                    _eventAggregator.GetEvent<AltKeyDownEvent>().Publish(e);
                    break;
            }
        }

        private void SystemKeyUp(KeyEventArgs e)
        {
            if (!IsKeyBindingsEnabled || e.IsRepeat)
            {
                return;
            }

            switch (e.SystemKey)
            {
                case Key.LeftAlt:
                case Key.RightAlt:
                    _eventAggregator.GetEvent<AltKeyUpEvent>().Publish(e);
                    break;
            }
        }

        /// <summary>
        /// Triggered when Ctrl+"A" is pressed.
        /// Executes the "Select All" command outside of the library view.
        /// </summary>
        public void AKeyDown()
        {
            if (!IsKeyBindingsEnabled || _navigationManager.IsCurrentModule(NavigationToViewEnum.LibraryView))
            {
                return;
            }

            if (SelectAll?.CanExecute() ?? false)
            {
                ExecuteCommand(SelectAll);
            }
        }

        /// <summary>
        /// Publishes SpaceKeyEvent on press and on release so listeners can track a held Space. On
        /// release it then runs SwitchZoom if that is allowed, or otherwise SwitchView. Repeats and
        /// the library view are ignored, so a held Space publishes one press and one release.
        /// </summary>
        public void SetSpacePressed(bool isPressed, KeyEventArgs e)
        {
            if (!IsKeyBindingsEnabled || e.IsRepeat || _navigationManager.IsCurrentModule(NavigationToViewEnum.LibraryView))
            {
                return;
            }

            _eventAggregator.GetEvent<SpaceKeyEvent>().Publish(isPressed);

            if (!isPressed)
            {
                if (SwitchZoom.CanExecute())
                {
                    SwitchZoom.Execute();
                }
                else if (SwitchView.CanExecute())
                {
                    SwitchView.Execute();
                }
            }
        }

        /// <summary>
        /// In the library view the arrows are left alone and not marked handled. Elsewhere, Right
        /// and Left with exactly Ctrl held pick the next or previous look, and without Ctrl the
        /// next or previous image; Up and Down pick the upper or lower image.
        /// </summary>
        private void ArrowPressed(KeyEventArgs e)
        {
            if (!IsKeyBindingsEnabled)
            {
                return;
            }

            DelegateCommand navigateCommand = null;
            bool isLibraryModule = _navigationManager.IsCurrentModule(NavigationToViewEnum.LibraryView);

            if (isLibraryModule)
            {
                return;
            }

            // Marked handled before the command runs, so the arrow is used up even when the chosen
            // command cannot execute.
            e.Handled = true;

            switch (e.Key)
            {
                case Key.Right:
                    navigateCommand = (Keyboard.Modifiers == ModifierKeys.Control) && !isLibraryModule ?
                        NavigateToNextLook : NavigateToNextImage;
                    break;

                case Key.Left:
                    navigateCommand = (Keyboard.Modifiers == ModifierKeys.Control) && !isLibraryModule ?
                        NavigateToPrevLook : NavigateToPrevImage;
                    break;

                case Key.Up:
                    navigateCommand = NavigateToUpperImage;
                    break;

                case Key.Down:
                    navigateCommand = NavigateToLowerImage;
                    break;
            }

            ExecuteCommand(navigateCommand);
        }

        /// <summary>
        /// Paging keys select only in the library view: PageUp and PageDown move by page, Home and
        /// End go to the first or last image in the row, or with exactly Ctrl to the very first or
        /// last image. In other modules the command stays null and ExecuteCommand does nothing.
        /// </summary>
        private void PagePressed(Key key)
        {
            if (!IsKeyBindingsEnabled)
            {
                return;
            }

            DelegateCommand navigateCommand = null;
            bool isLibraryModule = _navigationManager.IsCurrentModule(NavigationToViewEnum.LibraryView);

            if (isLibraryModule)
            {
                switch (key)
                {
                    case Key.PageUp:
                        navigateCommand = NavigateToPageUpImage;
                        break;

                    case Key.PageDown:
                        navigateCommand = NavigateToPageDownImage;
                        break;

                    case Key.Home:
                        navigateCommand = Keyboard.Modifiers == ModifierKeys.Control ?
                            NavigateToFirstImage :
                            NavigateToFirstInRowImage;
                        break;

                    case Key.End:
                        navigateCommand = Keyboard.Modifiers == ModifierKeys.Control ?
                            NavigateToLastImage :
                            NavigateToLastInRowImage;
                        break;
                }
            }

            ExecuteCommand(navigateCommand);
        }

        /// <summary>
        /// Enter applies a crop when the right panel is open and otherwise selects a project. Each
        /// command's CanExecute decides whether anything happens.
        /// </summary>
        private void EnterKeyDown()
        {
            if (!IsKeyBindingsEnabled)
            {
                return;
            }

            if (_rightPanelNavigationModel.IsRightPanelVisible())
            {
                ExecuteCommand(ApplyCropCommand);
            }
            else
            {
                ExecuteCommand(SelectProjectCommand);
            }
        }

        /// <summary>
        /// Shared guard for the manual handlers: a null command or a false CanExecute means nothing
        /// runs, and no error is raised.
        /// </summary>
        private static void ExecuteCommand(DelegateCommand navigateCommand)
        {
            if (navigateCommand != null && navigateCommand.CanExecute())
            {
                navigateCommand.Execute();
            }
        }

        /// <summary>
        /// Checks both the main window's logical focus and the keyboard focus, because in WPF the
        /// two can differ. Either one being a TextBox, a MenuItem or a web browser control counts.
        /// With no main window it returns false, and keys are processed.
        /// </summary>
        private static bool IsHandledByFocusedElement()
        {
            var control = Application.Current.MainWindow;
            if (control != null)
            {
                var focusedElement = FocusManager.GetFocusedElement(control);
                var keyboardFocus = Keyboard.FocusedElement;
                bool isFocusedOnTextBox = focusedElement is System.Windows.Controls.TextBox || focusedElement is System.Windows.Controls.MenuItem || BrowserHelper.IsWebBrowserControl(focusedElement);
                bool isKeyboardOnTextBox = keyboardFocus is System.Windows.Controls.TextBox || keyboardFocus is System.Windows.Controls.MenuItem || BrowserHelper.IsWebBrowserControl(keyboardFocus);
                return isFocusedOnTextBox || isKeyboardOnTextBox;
            }

            return false;
        }

        /// <summary>
        /// Maps the layer's file name through the cache manager to the original resource name,
        /// which RemoveLayer receives together with the layer id.
        /// </summary>
        private string GetLayerName(ILayerModel layer)
        {
            if (_cacheManager == null)
            {
                _cacheManager = IOContainer.Instance.Resolve<ICacheManager>();
            }

            return _cacheManager.GetOriginalNameToResourceByCacheName(layer?.GetLayerFileName());
        }

        /// <summary>
        /// Any delivered composer counts as loaded; the composer argument itself is not kept.
        /// </summary>
        private void OnComposerChanged(IImageComposer composer)
        {
            _isComposerLoaded = true;
        }

        /// <summary>
        /// Loading has started, so composer-dependent keys and quick compare stop until
        /// ComposerChanged fires again.
        /// </summary>
        private void OnComposerLoading()
        {
            _isComposerLoaded = false;
        }

        /// <summary>
        /// IsShortcutsEnabled combines this flag with IsKeyBindingsEnabled, so its change is raised
        /// here.
        /// </summary>
        private void OnOnboardingVisibilityChanged(bool isVisible)
        {
            _isOnboardingActive = isVisible;

            RaisePropertyChanged(nameof(IsShortcutsEnabled));
        }

        /// <summary>
        /// Assigns through the KeyBindings setter so a change notification goes out, and returns
        /// the same collection.
        /// </summary>
        private InputBindingCollection InitializeKeyBindings()
        {
            return KeyBindings = GetInputBindingCollection();
        }

        #endregion ShortcutsRegion
    }
}
