/*
 * AI masking tab. On arrival, while the base reports work in progress, it asks the current
 * composer for AI masking and listens for the result, which becomes a collection of checkable mask
 * object view models. Each brush history step then re-syncs which objects are checked, using the
 * objects the step records for this tab's type. A performance log entry opens on arrival and
 * closes when the results arrive, and leaving the tab stops listening for results.
 */
using Common.Core;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics.Loggers;
using Prism.Events;
using TalleLin.UI.Models.RightPanel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TalleLin.UI.ViewModels.RightPanel.Masking.Tabs
{
    public class AiMaskingTabViewModel : BaseAiTabViewModel
    {
        private readonly IImageComposerStorage _composerStorage;
        private readonly IUIController _uiController;
        private readonly ICurrentInstrumentStorage _instrumentStorage;
        private readonly IBrushHistoryManager _brushHistoryManager;
        private readonly IPerformanceLogger _performanceLogger;
        public ObservableCollection<AIMaskObjectViewModel>? MaskObjects { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AiMaskingTabViewModel"/> class.
        /// </summary>
        /// <param name="composerStorage">The current image composer storage.</param>
        /// <param name="navigationManager">The navigation manager for view controll.</param>
        /// <param name="uiController">The UI controlle</param>
        public AiMaskingTabViewModel(
            IImageComposerStorage composerStorage,
            INavigationManager navigationManager,
            IUIController uiController,
            IEventAggregator eventAggregator,
            ICurrentInstrumentStorage instrumentStorage,
            IBrushHistoryManager brushHistoryManager)
            : base(MaskingType.AI, composerStorage, navigationManager, eventAggregator, instrumentStorage)
        {
            _composerStorage = composerStorage;
            _uiController = uiController;
            _instrumentStorage = instrumentStorage;
            _brushHistoryManager = brushHistoryManager;
            // This subscription lasts for the instance's whole life, so checked states follow
            // every history step change, even while the tab isn't shown.
            _brushHistoryManager.LocalHistoryStepChanged += OnLocalHistoryStepChanged;
            _performanceLogger = LoggersFactory.CreatePerformanceLogger();
        }

        /// <inheritdoc />
        public override void OnNavigateTo()
        {
            _performanceLogger.WriteLogStart(TypeName, true);

            base.OnNavigateTo();

            // A new request is made only while the base reports work in progress; otherwise
            // MaskObjects is left as it is and only mask display is handled below.
            if (IsInProgress)
            {
                if (_composerStorage.CurrentImageComposer is not null)
                {
                    _composerStorage.CurrentImageComposer.ObtainAiMasking();
                    _composerStorage.CurrentImageComposer.AiMaskingObtained += OnAiMaskingReceived;
                    RaisePropertyChanged(nameof(IsInProgress));
                }
            }

            if (CurrentEditOrLayerHasMask())
                _composerStorage.CurrentImageComposer?.SetShowMask(true);
        }

        /// <inheritdoc />
        public override void OnNavigateFrom()
        {
            if (_composerStorage.CurrentImageComposer is not null)
            {
                _composerStorage.CurrentImageComposer.AiMaskingObtained -= OnAiMaskingReceived;
            }

            base.OnNavigateFrom();
        }

        protected override void OnAiMaskingReceived(IReadOnlyCollection<AIMaskingObject> maskingObjects)
        {
            // Each object gets its own view model that shares the tab's services. The collection
            // is replaced rather than merged, so earlier checks are lost.
            MaskObjects = maskingObjects.Select(x => CreateMaskObject(x)).ToObservableCollection();
            RaisePropertyChanged(nameof(MaskObjects));
            base.OnAiMaskingReceived(maskingObjects);
            // Closes the log entry opened in OnNavigateTo, so the timed span runs from arrival to
            // the results.
            _performanceLogger.WriteLogEnd(TypeName);
        }

        private AIMaskObjectViewModel CreateMaskObject(AIMaskingObject maskingObject)
        {
            return new AIMaskObjectViewModel(_composerStorage, _instrumentStorage, _uiController, _brushHistoryManager, maskingObject);
        }

        protected override void ResetTabState()
        {
            MaskObjects.ForEachNullSafe(x => x.IsChecked = false);
            RaisePropertyChanged(nameof(MaskObjects));
        }

        private void OnLocalHistoryStepChanged(LocalHistoryStepEventArgs e)
        {
            IReadOnlyList<AIMaskingObject>? actualObjects = null;
            (e as MaskingLocalHistoryStepEventArgs)?.MaskingObjects?.TryGetValue(Type, out actualObjects);
            // An object is checked exactly when the step's list contains it. With objects A, B and
            // C and a list holding only B, B is checked while A and C are cleared; a null list
            // clears them all.
            MaskObjects?.ForEachNullSafe(x => x.IsChecked = actualObjects?.Contains(x.MaskingObject) ?? false);
        }

        protected override void CleanPreviousResults()
        {
            // Back to null, the same state as before any results arrived.
            MaskObjects = null;
            RaisePropertyChanged(nameof(MaskObjects));
            base.CleanPreviousResults();
        }
    }
}
