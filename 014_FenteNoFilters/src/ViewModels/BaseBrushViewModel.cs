/*
 * Defines an abstract base for brush instrument view models. On top of the instrument base it adds
 * a mask mode, paint and radial settings view models, and a set of mask commands, all virtual and
 * left for derived classes to supply.
 */
using Prism.Commands;
using System.Windows;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Native;
using Common.Settings;
using System.Windows.Threading;
using FenteNo.Filters.ViewModels.Base;
using Common.Settings.FeaturesDiscoverability;
using Common.Brush.ViewModels;
using Common.RadialGradient.ViewModels;

namespace FenteNo.Filters.ViewModels
{
    public abstract class BaseBrushViewModel : BaseInstrumentViewModel
    {
        public virtual NavigationToViewEnum MaskMode { get; set; }
        public virtual PaintBrushSettingsViewModel PaintSettingsViewModel { get; }
        public virtual RadialSettingsViewModel RadialSettingsViewModel { get; }
        /// <summary>
        /// The mask stays hidden unless a derived class overrides this. The getter-only settings
        /// and commands return null here until they are overridden.
        /// </summary>
        public virtual bool IsMaskVisible => false;
        public virtual DelegateCommand<bool?> ShowMaskCommand { get; }
        public virtual DelegateCommand FillMaskCommand { get; }
        public virtual DelegateCommand ClearMaskCommand { get; }
        public virtual DelegateCommand CopyMaskCommand { get; }
        public virtual DelegateCommand PasteMaskCommand { get; }
        public virtual DelegateCommand InvertMaskCommand { get; }

        /// <summary>
        /// Passes every dependency straight to the instrument base and sets up nothing of its own.
        /// </summary>
        protected BaseBrushViewModel(IInstrumentCollapser collapser,
            IInstrumentModel model,
            ICommonSettings commonSettings,
            IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper)
            : base(collapser, model, commonSettings, featuresDiscoverabilityHelper)
        {
        }
    }
}
