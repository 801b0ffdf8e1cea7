/*
 * Central access point for the application's page and editor view models. They are returned as
 * INotifyPropertyChanged, so callers can bind to them without knowing their concrete types.
 * Instrument view models are looked up by FilterType.
 */
using System;
using System.ComponentModel;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.ViewModels;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;

namespace FenteNo.DAM.Infrastructure.ViewModels.Locators
{
    /// <summary>
    /// Provides access to all noninstrumental view models
    /// </summary>
    public interface IViewModelsLocator
    {
        /// <summary>
        /// Raised with an IDevelopViewModel. No member of this interface returns one directly, so
        /// subscribing to this event is how callers get it.
        /// </summary>
        event Action<IDevelopViewModel> DevelopCreated;
        IInstrument GetInstrumentViewModel(FilterType instrumentType);
        void InitViewModels();
        INotifyPropertyChanged GetGalleryViewModel();
        INotifyPropertyChanged GetEraseViewModel();
        INotifyPropertyChanged GetCloneStampViewModel();
        INotifyPropertyChanged GetMembershipPageViewModel();
        INotifyPropertyChanged GetReferralPageViewModel();
        INotifyPropertyChanged GetFeedbackPageViewModel();
        INotifyPropertyChanged GetShortcutsPageViewModel();
        INotifyPropertyChanged GetOnboardingPageViewModel();
        INotifyPropertyChanged GetVideoViewModel();
    }
}
