using System;
using System.ComponentModel;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Instruments;
using Prism.Commands;

namespace FenteNo.DAM.Infrastructure.ViewModels.Instruments
{
    /// <summary>
    /// Contract for editing tool view models, shared by filters and tools.
    /// </summary>
    public interface IInstrument : INotifyPropertyChanged, ICollapsible
    {
        string DebugDisplay { get; }
        bool IsPaidTool { get; set; }
        bool IsAccessible { get; }
        string IconColor { get; set; }

        string GroupIdentifier { get; set; }
        /// <summary>
        /// The nullable bool follows a three-state toggle binding, so null is a possible argument.
        /// </summary>
        DelegateCommand<bool?> IsUseCommand { get; }

        /// <summary>
        /// Command for deleting this instrument
        /// </summary>
        DelegateCommand DeleteCommand { get; }

        /// <summary>
        /// Command for opening the link
        /// </summary>
        DelegateCommand OpenLinkCommand { get; }

        /// <summary>
        /// True if filter value was changed.
        /// </summary>
        bool IsFilterChanged { get; }

        /// <summary>
        /// True if filter enabled.
        /// </summary>
        bool IsFilterEnabled { get; }

        /// <summary>
        /// Identifies the instrument, and is the key used by
        /// IViewModelsLocator.GetInstrumentViewModel.
        /// </summary>
        FilterType FilterType { get; }

        /// <summary>
        /// Set default values to properties.
        /// </summary>
        void SetDefaults();

        /// <summary>
        /// Raised with the instrument's FilterType and the new favorite state.
        /// </summary>
        event Action<FilterType, bool> FavoritesChanged;
        void SetIsFavorite(bool isFavorite);
        void RaiseIconColorChanged();
    }
}
