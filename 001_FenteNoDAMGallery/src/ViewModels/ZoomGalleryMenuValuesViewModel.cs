/*
 * Backs the gallery thumbnail-size menu: three translated entries (Small, Medium, Large) mapped to
 * PreferredItemHeightEnum, plus the selected entry and its label. The initial selection is the
 * entry matching the height stored in settings. The zoom commands raise the chosen height through
 * the Zoom event, and zoom in or out picks the entry for the next or previous value of the
 * settings height, not of the selected entry. All commands are enabled only while the gallery
 * module is current and the search dialog is hidden; that visibility is tracked through a Prism
 * event.
 */
using Common.MVVM;
using Prism.Events;
using FenteNo.DAM.Core;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;

namespace FenteNo.DAM.Gallery.ViewModels
{
    /// <summary>
    /// Pairs a display label with the height value it selects.
    /// </summary>
    public class ZoomGalleryMenuItem
    {
        public string Name { get; set; }
        public PreferredItemHeightEnum PreferredItemHeight { get; set; }
    }

    public class ZoomGalleryMenuValuesViewModel : ObservableItem
    {
        private ObservableCollection<ZoomGalleryMenuItem> _zoomMenuItemsList;
        private ZoomGalleryMenuItem _zoomMenuItemSelected;
        private string _zoomValueStr;
        private bool _isSearchVisible;

        /// <summary>
        /// Raised with the selected height; this class never writes SelectedGalleryItemHeight, so
        /// GetNext and GetPrevious step from whatever value the settings hold when they are called.
        /// </summary>
        public event Action<PreferredItemHeightEnum> Zoom;

        public string ToolTipText => "Thumbnail size".Translate();

        public ObservableCollection<ZoomGalleryMenuItem> ZoomMenuItemsList
        {
            get => _zoomMenuItemsList;
            set => SetProperty(ref _zoomMenuItemsList, value, nameof(ZoomMenuItemsList));
        }

        public ZoomGalleryMenuItem ZoomMenuItemSelected
        {
            get => _zoomMenuItemSelected;
            set => SetProperty(ref _zoomMenuItemSelected, value, nameof(ZoomMenuItemSelected));
        }

        public string ZoomValueStr
        {
            get => _zoomValueStr;
            set => SetProperty(ref _zoomValueStr, value, nameof(ZoomValueStr));
        }

        public ZoomGalleryMenuValuesViewModel(IDAMStateSettings settings, IEventAggregator eventAggregator)
        {
            Init(settings, eventAggregator);
        }

        private void Init(IDAMStateSettings settings, IEventAggregator eventAggregator)
        {
            InitZoomMenuItemsList();
            // The selection is null if the stored height has no matching entry, and ZoomValueStr
            // then stays null.
            ZoomGalleryMenuItem item = ZoomMenuItemsList?.FirstOrDefault(x => x.PreferredItemHeight == SettingsProvider.DAMSettings.SelectedGalleryItemHeight);
            ZoomMenuItemSelected = item;
            ZoomValueStr = ZoomMenuItemSelected?.Name;

            // Delivered on the UI thread; passing false for keepSubscriberReferenceAlive makes
            // Prism hold the handler weakly, so this subscription does not keep the view model
            // alive.
            eventAggregator.GetEvent<SearchDialogVisibilityChanged>().Subscribe(OnSearchDialogVisibilityChanged, ThreadOption.UIThread, false);
        }

        public void ZoomCommandExecute()
        {
            // With no selection, for example when no step target was found, this does nothing and
            // the label is left unchanged.
            if (ZoomMenuItemSelected != null)
            {
                Zoom?.Invoke(ZoomMenuItemSelected.PreferredItemHeight);
                ZoomValueStr = ZoomMenuItemSelected.Name;
            }
        }

        public void ZoomInCommandExecute()
        {
            // The selection is replaced before ZoomCommandExecute runs, so Zoom receives the new
            // height; if no entry matches the next value, the selection becomes null and nothing
            // is raised.
            ZoomMenuItemSelected = GetNext();
            ZoomCommandExecute();
        }

        public void ZoomOutCommandExecute()
        {
            ZoomMenuItemSelected = GetPrevious();
            ZoomCommandExecute();
        }

        public bool ZoomCommandCanExecute()
            => IsInGalleryMode() && !_isSearchVisible;

        /// <summary>
        /// Compares the selected entry with the entry the settings height would step to; if they
        /// are equal, or both are null, the command is disabled.
        /// </summary>
        public bool ZoomOutCommandCanExecute()
            => ZoomMenuItemSelected != GetPrevious() && ZoomCommandCanExecute();

        public bool ZoomInCommandCanExecute()
            => ZoomMenuItemSelected != GetNext() && ZoomCommandCanExecute();

        private void OnSearchDialogVisibilityChanged(bool isVisible)
        {
            // Cached so that the CanExecute checks can read it directly.
            _isSearchVisible = isVisible;
        }

        private ZoomGalleryMenuItem GetNext()
        {
            var nextValue = SettingsProvider.DAMSettings.SelectedGalleryItemHeight.GetNext();
            // Null when no entry has that height.
            return ZoomMenuItemsList.FirstOrDefault(x => x.PreferredItemHeight == nextValue);
        }

        private ZoomGalleryMenuItem GetPrevious()
        {
            var previousValue = SettingsProvider.DAMSettings.SelectedGalleryItemHeight.GetPrevious();
            return ZoomMenuItemsList.FirstOrDefault(x => x.PreferredItemHeight == previousValue);
        }

        private void InitZoomMenuItemsList()
        {
            var zoomMenuItemsList = new List<ZoomGalleryMenuItem>
            {
                new ZoomGalleryMenuItem{Name = "Small".Translate(), PreferredItemHeight = PreferredItemHeightEnum.Small},
                new ZoomGalleryMenuItem{Name = "Medium".Translate(), PreferredItemHeight = PreferredItemHeightEnum.Medium },
                new ZoomGalleryMenuItem{Name = "Large".Translate(), PreferredItemHeight = PreferredItemHeightEnum.Large },
            };
            // The target-typed new builds the ObservableCollection from the entries of the list.
            ZoomMenuItemsList = new(zoomMenuItemsList);
        }

        private static bool IsInGalleryMode()
        {
            // Reads the global navigation state, so the result depends on which module is active
            // at call time.
            return NavigationManager.Instance.IsCurrentModule(Common.Infrastructure.Enums.NavigationToViewEnum.GalleryViewModel);
        }
    }
}
