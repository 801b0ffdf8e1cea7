using Prism.Commands;
using Common.Brush.ViewModels;
using System.Windows;
using Common.Core.Interfaces.Instruments;
using Common.Images;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Masking;
using Common.Infrastructure.Interfaces.Instruments;
using Common.MaskFilter.Helpers;
using Common.Messages.ErrorLog;
using Common.Models.Masking;
using Common.Native;
using Common.RadialGradient.ViewModels;
using Common.Settings;
using Common.Settings.FeaturesDiscoverability;
using Common.Settings.FeaturesDiscoverability.Enums;
using System.Windows.Threading;
using Common.Infrastructure.Models.Catalog.Settings;
using FenteNo.Filters.Enums;
using FenteNo.Filters.Models.ItemSettings;
using FenteNo.Filters.ViewModels.Base;

namespace FenteNo.Filters.ViewModels
{
    /// <summary>
    /// Base for view models of brush-based tools. It exposes the mask mode, settings for the paint
    /// and radial brushes, and mask commands. Every member is virtual so a subclass can supply its
    /// own.
    /// </summary>
    public abstract class BaseBrushViewModel : BaseInstrumentViewModel
    {
        public virtual NavigationToViewEnum MaskMode { get; set; }
        public virtual PaintBrushSettingsViewModel PaintSettingsViewModel { get; }
        public virtual RadialSettingsViewModel RadialSettingsViewModel { get; }
        /// <summary>
        /// No mask is shown by default. Subclasses that display a mask override this.
        /// </summary>
        public virtual bool IsMaskVisible => false;
        public virtual DelegateCommand<bool?> ShowMaskCommand { get; }
        public virtual DelegateCommand FillMaskCommand { get; }
        public virtual DelegateCommand ClearMaskCommand { get; }
        public virtual DelegateCommand CopyMaskCommand { get; }
        public virtual DelegateCommand PasteMaskCommand { get; }
        public virtual DelegateCommand InvertMaskCommand { get; }

        protected BaseBrushViewModel(IInstrumentCollapser collapser,
            IInstrumentModel model,
            ICommonSettings commonSettings,
            IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper)
            : base(collapser, model, commonSettings, featuresDiscoverabilityHelper)
        {
        }
    }
}
