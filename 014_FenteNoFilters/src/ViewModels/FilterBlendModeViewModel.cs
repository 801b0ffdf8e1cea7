/*
 * Shows the blend modes for a filter model as a menu and keeps the checked entry in step with the
 * model. Construction builds a fixed menu list and then checks the entry that matches the model's
 * BlendMode. Every FilterUpdated event from the model repeats that check. Choosing an entry sends
 * its mode to the model, and leaving the menu calls LeaveBlendModePreview on the model. IsEnabled
 * changes only through SetEnabled.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using CyraTo;
using Prism.Commands;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Base;
using Common.UI.Interfaces.MenuItems;
using Common.Localizer.Helpers;
using Common.UI.DataModels;

namespace FenteNo.Filters.ViewModels
{
    public class FilterBlendModeViewModel : BaseFilterItem
    {
        private FilterModel _model;
        private DelegateCommand<ICommonMenuItem> _setBlendModeCommand;
        private DelegateCommand<ICommonMenuItem> _previewBlendCommand;
        private DelegateCommand _blendMouseLeaveCommand;
        private ObservableCollection<ICommonMenuItem> _blendModeList;
        private ICommonMenuItem _blendModeMenuItemSelected;
        private List<ICommonMenuItem> _blendModeMenuItems;

        private bool _isEnabled;
        
        /// <summary>
        /// Reads through to the model on every access rather than caching a copy.
        /// </summary>
        public MiplBlendMode BlendMode => _model.BlendMode;

        /// <summary>
        /// GetBlendModeMenuItems reads these getters, so every menu entry shares the same cached
        /// command instances.
        /// </summary>
        public DelegateCommand<ICommonMenuItem> SetBlendModeCommand => _setBlendModeCommand ??=
            new DelegateCommand<ICommonMenuItem>(SetBlendModeCommandExecute);

        public DelegateCommand<ICommonMenuItem> PreviewBlendCommand => _previewBlendCommand ??=
            new DelegateCommand<ICommonMenuItem>(PreviewBlendCommandExecute);

        public DelegateCommand BlendMouseLeaveCommand => _blendMouseLeaveCommand ?? (_blendMouseLeaveCommand = 
            new DelegateCommand(BlendMouseLeaveExecute));

        public bool IsEnabled
        {
            get => _isEnabled;
            private set => SetProperty(ref _isEnabled, value);
        }

        public FilterBlendModeViewModel(FilterModel model)
        {
            Init(model);
        }

        private void Init(FilterModel model)
        {
            _model = model;
            // Keeps the checked entry in step when the model changes for any reason, including
            // after SetBlendModeCommandExecute.
            _model.FilterUpdated += OnFilterModelUpdated;
            // The menu list must exist before UpdateSelectionBlendMode runs, because
            // FirstOrDefault throws on a null source.
            GetBlendModeMenuItems();
            UpdateSelectionBlendMode();
        }

        public void SetEnabled(bool isEnabled)
        {
            IsEnabled = isEnabled;
        }
        private void OnFilterModelUpdated()
        {
            UpdateSelectionBlendMode();
        }
        
        public ObservableCollection<ICommonMenuItem> BlendModeList
        {
            get => _blendModeList;
            set
            {
                // Compares references, so assigning the same collection again raises no
                // notification.
                if (_blendModeList != value)
                {
                    _blendModeList = value;
                    RaisePropertyChanged(nameof(BlendModeList));
                }
            }
        }
        public ICommonMenuItem BlendModeSelectedMenuItem
        {
            get => _blendModeMenuItemSelected;
            set
            {
                if (_blendModeMenuItemSelected != value)
                {
                    _blendModeMenuItemSelected = value;
                    RaisePropertyChanged(nameof(BlendModeSelectedMenuItem));
                }
            }
        }
        
        private void SetBlendModeCommandExecute(ICommonMenuItem item)
        {
            // Items whose ItemData is not a MiplBlendMode are ignored.
            if (item.ItemData is MiplBlendMode blendMode)
            {
                _model.SetBlendMode(blendMode, true);
            }
        }

        private void PreviewBlendCommandExecute(ICommonMenuItem item)
        {
        }

        private void BlendMouseLeaveExecute()
        {
            _model.LeaveBlendModePreview();
        }

        /// <summary>
        /// Unchecks the old entry, looks up the entry whose data equals BlendMode, and checks it.
        /// For example, when the model goes from Normal to Screen, Normal is unchecked and Screen
        /// is checked. If the mode is not in the list, the selection becomes null and nothing is
        /// checked.
        /// </summary>
        private void UpdateSelectionBlendMode()
        {
            if (BlendModeSelectedMenuItem != null)
            {
                BlendModeSelectedMenuItem.IsChecked = false;
            }
            // The null check on ItemData keeps entries that carry no data out of the unboxing
            // cast.
            BlendModeSelectedMenuItem = _blendModeMenuItems.FirstOrDefault(x => x.ItemData != null && (MiplBlendMode) x.ItemData == BlendMode);
            if (BlendModeSelectedMenuItem != null)
            {
                BlendModeSelectedMenuItem.IsChecked = true;
            }
        }
        
        private void GetBlendModeMenuItems()
        {
            // List order is display order, with separators splitting the modes into groups. Each
            // label is the enum name passed through Translate.
            _blendModeMenuItems = new()
            {
                new SelectableMenuItem(MiplBlendMode.Normal, $"{MiplBlendMode.Normal}".Translate(), SetBlendModeCommand, PreviewBlendCommand),
                new SelectableMenuItem(MiplBlendMode.Darken, $"{MiplBlendMode.Darken}".Translate(), SetBlendModeCommand, PreviewBlendCommand),
                new SelectableMenuItem(MiplBlendMode.Multiply, $"{MiplBlendMode.Multiply}".Translate(), SetBlendModeCommand, PreviewBlendCommand),
                new SelectableMenuItem(MiplBlendMode.ColorBurn, $"{MiplBlendMode.ColorBurn}".Translate(), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSeparator(),
                new SelectableMenuItem(MiplBlendMode.Lighten, $"{MiplBlendMode.Lighten}".Translate(), SetBlendModeCommand, PreviewBlendCommand),
                new SelectableMenuItem(MiplBlendMode.Screen, $"{MiplBlendMode.Screen}".Translate(), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSeparator(),
                new SelectableMenuItem(MiplBlendMode.Overlay, $"{MiplBlendMode.Overlay}".Translate(), SetBlendModeCommand, PreviewBlendCommand),
                new SelectableMenuItem(MiplBlendMode.SoftLight, $"{MiplBlendMode.SoftLight}".Translate(), SetBlendModeCommand, PreviewBlendCommand),
                new SelectableMenuItem(MiplBlendMode.HardLight, $"{MiplBlendMode.HardLight}".Translate(), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSeparator(),
                new SelectableMenuItem(MiplBlendMode.Difference, $"{MiplBlendMode.Difference}".Translate(), SetBlendModeCommand, PreviewBlendCommand),
                new SelectableMenuItem(MiplBlendMode.Subtract, $"{MiplBlendMode.Subtract}".Translate(), SetBlendModeCommand, PreviewBlendCommand),
                new MenuSeparator(),
                new SelectableMenuItem(MiplBlendMode.Hue, $"{MiplBlendMode.Hue}".Translate(), SetBlendModeCommand, PreviewBlendCommand),
                new SelectableMenuItem(MiplBlendMode.Color, $"{MiplBlendMode.Color}".Translate(), SetBlendModeCommand, PreviewBlendCommand),
                new SelectableMenuItem(MiplBlendMode.Luminosity, $"{MiplBlendMode.Luminosity}".Translate(), SetBlendModeCommand, PreviewBlendCommand)
               
            };

            // The bound collection is a copy of the list, while _blendModeMenuItems stays the
            // source that UpdateSelectionBlendMode searches.
            BlendModeList = new ObservableCollection<ICommonMenuItem>(_blendModeMenuItems);
        }
    }
}
