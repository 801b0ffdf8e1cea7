/*
 * Backs the collapsible histogram panel by owning a HistogramModel, showing each image the model
 * raises and cycling the channel when HistogramChangeCommand runs. Collapse and expand are written
 * to the common settings, and the constructor restores the starting state from there. The
 * constructor also forces creation of the one ShowHotAndColdPixelsViewModel that all instances
 * share, which takes over the clipping command.
 */
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media;
using Common.Core.Images.Bitmap;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Images;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.Settings;
using Common.Web.Licensing;
using Prism.Commands;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.RightPanel.Models;

namespace FenteNo.RightPanel.ViewModels.Histogram
{
    public class HistogramViewModel : CollapsibleViewModel
    {
        /// <summary>
        /// The field is static, so every instance shares one clipping view model. It is built from
        /// the first instance's dependencies, when that instance is made.
        /// </summary>
        private static ShowHotAndColdPixelsViewModel _showHotAndColdPixelsViewModel;
        private readonly HistogramModel _histogramModel;
        private readonly ICommonSettings _commonSettings;
        private readonly IImageComposerStorage _composerStorage;
        private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
        private readonly ILicenseChecker _licenseChecker;
        private ImageSource _histogramImage;
        private DelegateCommand _histogramChangeCommand;

        public string Name => TranslatorExtension.Translate("Histogram");

        /// <summary>
        /// These members return fixed values, and the three commands below return null, so the
        /// panel binds no delete, quick-compare or refine-mask action.
        /// </summary>
        public bool IsIndicateRawMode => false;

        public bool IsQuickCompare { get; set; }

        public bool IsRefineMaskAvailable => false;

        public bool IsFilterEnabled => true;

        public bool IsFilterChanged => false;

        public bool IsFilterEffectsChanged => false;

        public bool IsHistogramVisible { get; set; }

        public ShowHotAndColdPixelsViewModel ShowHotAndColdPixelsViewModel =>
            _showHotAndColdPixelsViewModel ?? 
            (_showHotAndColdPixelsViewModel = new ShowHotAndColdPixelsViewModel(_composerStorage, _rightPanelNavigationModel, _licenseChecker));

        public ImageSource HistogramImage
        {
            get => _histogramImage;
            set
            {
                // This is a reference comparison, so only a different ImageSource object raises
                // PropertyChanged.
                if (!ReferenceEquals(_histogramImage, value))
                {
                    _histogramImage = value;
                    RaisePropertyChanged(nameof(HistogramImage));
                }
            }
        }

        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public DelegateCommand HistogramChangeCommand =>
            _histogramChangeCommand ?? (_histogramChangeCommand = new DelegateCommand(HistogramChangeCommandExecute));

        public DelegateCommand DeleteCommand => null;

        public DelegateCommand FilterQuickCompareCommand => null;

        public DelegateCommand RefineMaskCommand => null;

        public HistogramViewModel(
            IHistogramManager histogramManager,
            IImageComposerStorage composerStorage,
            IRightPanelNavigationModel rightPanelNavigationModel,
            IInstrumentCollapser collapser,
            ICommonSettings commonSettings,
            ILicenseChecker licenceChecker) : base(collapser, null)
        {
            // The handler is attached before Init because Init raises HistogramChanged at once for
            // the manager's current generator. Attaching it later would miss that first histogram.
            _histogramModel = new HistogramModel(histogramManager);

            _histogramModel.HistogramChanged += OnHistogramChanged;
            _histogramModel.Init();

            // These fields must be set before the shared clipping view model is forced below. The
            // static instance captures them once and keeps them for every later histogram view
            // model.
            _composerStorage = composerStorage;
            _commonSettings = commonSettings;
            _rightPanelNavigationModel = rightPanelNavigationModel;
            _licenseChecker = licenceChecker;

            // Restores the collapsed state that StartCollapse and StartExpand save.
            IsCollapsed = commonSettings.IsCollapseHistogram;
            // The clipping view model plugs the View menu's Show Clipping command, so it is made
            // with the histogram rather than when a view first reads it.
            _ = ShowHotAndColdPixelsViewModel;
        }

        private void OnHistogramChanged(IImageControl histogram)
        {
            // Only bitmap histograms are shown; null or any other control type leaves the previous
            // image in place.
            if (histogram is BitmapImageControl imageControl)
            {
                HistogramImage = ((Image)imageControl)?.Source;
            }
        }

        private void HistogramChangeCommandExecute()
        {
            _histogramModel.SelectNextHistogram();
        }

        protected override void StartCollapse()
        {
            // Saved so that the next constructor starts collapsed.
            _commonSettings.IsCollapseHistogram = true;
        }

        protected override void StartExpand(bool isUserExpandFilter)
        {
            _commonSettings.IsCollapseHistogram = false;
        }

        /// <summary>
        /// Both finish hooks are empty: no work follows expanding or collapsing.
        /// </summary>
        protected override void ExpandFinished()
        {
        }

        protected override Task FinishCollapseAsync()
        {
            return Task.CompletedTask;
        }
    }
}
