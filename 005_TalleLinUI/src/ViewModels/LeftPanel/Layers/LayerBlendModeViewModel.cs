/*
 * Backs the blend-mode menu of the current layer: it builds a fixed list of menu items, one for
 * each listed MiplBlendMode with separators between groups, and keeps a check mark on the item
 * that matches _blendMode. Hovering over an item sets the layer's mode directly for preview, and
 * mouse leave restores _blendMode. Choosing an item records an execute/undo pair with the history
 * service, and both delegates find the layer by its id. SetBlendMode(IMiplBlendMode) lets other
 * code set _blendMode and the check mark without changing the layer.
 */
using Common.Core.Interfaces.History;
using Common.Core.Models.History;
using FenteNo.Filters.ViewModels.Base;
using Prism.Commands;
using CyraTo;
using Common.Infrastructure.ImageProcessing;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Localizer.Helpers;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace TalleLin.UI.ViewModels.LeftPanel.Layers
{
	public class LayerBlendModeViewModel : BaseFilterItem
    {
        #region Fields

        private readonly IImageComposerStorage _imageComposerStorage;
        private readonly IImageOperationManager _historyService;
        private readonly IHistoryNavigator _historyNavigator;

        private DelegateCommand<ICommonMenuItem> _setBlendModeCommand;
        private DelegateCommand<ICommonMenuItem> _previewBlendCommand;
        private DelegateCommand _blendMouseLeaveCommand;

        private ObservableCollection<ICommonMenuItem> _blendModeList;
        private ICommonMenuItem _blendModeMenuItemSelected;
        /// <summary>
        /// Includes the separators; UpdateSelectionBlendMode skips items whose ItemData is null.
        /// </summary>
        private List<ICommonMenuItem> _blendModeMenuItems;

        private bool _isEnabled;
        /// <summary>
        /// Last committed mode of the current layer. Previews change the layer but not this field,
        /// so BlendMouseLeaveExecute can restore it.
        /// </summary>
        private MiplBlendMode _blendMode;
        #endregion

        #region Properties

        public MiplBlendMode BlendMode => _blendMode;
        public DelegateCommand<ICommonMenuItem> SetBlendModeCommand => _setBlendModeCommand ??= new DelegateCommand<ICommonMenuItem>(SetBlendModeCommandExecute);
        public DelegateCommand<ICommonMenuItem> PreviewBlendCommand => _previewBlendCommand ??= new DelegateCommand<ICommonMenuItem>(PreviewBlendCommandExecute);
        public DelegateCommand BlendMouseLeaveCommand => _blendMouseLeaveCommand ??= new DelegateCommand(BlendMouseLeaveExecute);

        public bool IsEnabled
        {
            get => _isEnabled;
            private set => SetProperty(ref _isEnabled, value);
        }
        #endregion

        public LayerBlendModeViewModel(IImageComposerStorage imageComposerStorage, IImageOperationManager historyService, IHistoryNavigator historyNavigator)
        {
            _imageComposerStorage = imageComposerStorage;
            _historyService = historyService;
            _historyNavigator = historyNavigator;

            // Init builds the menu items before UpdateSelectionBlendMode reads them; at this point
            // _blendMode holds the default value of MiplBlendMode, so the item matching that value
            // is checked.
            Init();
        }

        private void Init()
        {
            SetEnabled(true);
            GetBlendModeMenuItems();
            UpdateSelectionBlendMode();
        }

        public void SetEnabled(bool isEnabled)
        {
            IsEnabled = isEnabled;
        }

        #region Blend mode instrument members

        public ObservableCollection<ICommonMenuItem> BlendModeList
        {
            get => _blendModeList;
            set
            {
                if (_blendModeList != value)
                {
                    _blendModeList = value;
                    RaisePropertyChanged();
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
                    RaisePropertyChanged();
                }
            }
        }

        internal void SetBlendMode(IMiplBlendMode miplBlendMode)
        {
            // Only the field and the check mark change here, not the layer. An IMiplBlendMode that
            // is not a MiplBlendMode makes the cast throw.
            _blendMode = (MiplBlendMode)miplBlendMode;
            UpdateSelectionBlendMode();
        }

        private void SetBlendModeCommandExecute(ICommonMenuItem item)
        {
            if (item.ItemData is MiplBlendMode mode)
            {
                // The layer is captured once; both delegates below use its Id, so undo targets
                // that layer even if another layer becomes current later.
                var layer = _imageComposerStorage.CurrentImageComposer?.CurrentLayer;

                if (layer != null)
                {
                    Func<Task> executeCommand = () =>
                    {
                        SetBlendMode(mode, layer.Id);
                        return Task.CompletedTask;
                    };

                    // Captured before recording. For example, with _blendMode at Normal and
                    // Multiply chosen, the execute delegate sets Multiply and the undo delegate
                    // sets Normal.
                    var previousBlendMode = _blendMode;

                    Func<Task> undoCommand = () =>
                    {
                        SetBlendMode(previousBlendMode, layer.Id);
                        return Task.CompletedTask;
                    };

                    // The history service receives both delegates; each returns an already
                    // completed task because the work is synchronous.
                    _historyService.RecordAction(executeCommand, undoCommand);
                }
            }
        }

        /// <summary>
        /// _blendMode and the menu check mark follow only when that layer is current.
        /// </summary>
        private void SetBlendMode(MiplBlendMode mode, string layerId)
        {
            // If the current composer has no layer with this id, the call does nothing, including
            // no state dump.
            var layer = _imageComposerStorage?.CurrentImageComposer?.GetLayerById(layerId);

            if (layer != null)
            {
                layer.SetBlendMode(mode);
                // The composer's state is dumped only for committed changes and undo, not for
                // previews.
                _imageComposerStorage.CurrentImageComposer?.DumpState();

                if (_imageComposerStorage.CurrentImageComposer?.CurrentLayer?.Id == layerId)
                {
                    _blendMode = mode;
                    UpdateSelectionBlendMode();
                }
            }
        }

        private void PreviewBlendCommandExecute(ICommonMenuItem item)
        {
            if (item.ItemData is MiplBlendMode mode)
            {
                // Preview changes only the layer: nothing is recorded in history and _blendMode
                // stays as it was.
                _imageComposerStorage?.CurrentImageComposer?.CurrentLayer?.SetBlendMode(mode);
            }
        }

        private void BlendMouseLeaveExecute()
        {
            // Restores the committed mode after hover previews; after a selection, _blendMode
            // already holds the chosen mode, so the choice stays.
            _imageComposerStorage?.CurrentImageComposer?.CurrentLayer?.SetBlendMode(_blendMode);
        }

        private void UpdateSelectionBlendMode()
        {
            // The previous item is unchecked before the new one is found, so this method leaves at
            // most one item checked.
            if (BlendModeSelectedMenuItem != null)
            {
                BlendModeSelectedMenuItem.IsChecked = false;
            }

            // If no item matches BlendMode, the selection becomes null and nothing is checked.
            BlendModeSelectedMenuItem = _blendModeMenuItems.FirstOrDefault(x => x.ItemData is not null && (MiplBlendMode)x.ItemData == BlendMode);

            if (BlendModeSelectedMenuItem != null)
            {
                BlendModeSelectedMenuItem.IsChecked = true;
            }
        }

        private void GetBlendModeMenuItems()
        {
            // Each item carries its mode as data, the translated text of the mode's name, and both
            // commands; the hover preview relies on PreviewBlendCommand being attached here.
            SelectableMenuItem CreateMenuItem(MiplBlendMode blendMode) => new(blendMode, blendMode.ToString().Translate(), SetBlendModeCommand, PreviewBlendCommand);

            _blendModeMenuItems = new()
            {
                CreateMenuItem(MiplBlendMode.Normal),
                CreateMenuItem(MiplBlendMode.Darken),
                CreateMenuItem(MiplBlendMode.Multiply),
                CreateMenuItem(MiplBlendMode.ColorBurn),
                new MenuSeparator(),
                CreateMenuItem(MiplBlendMode.Lighten),
                CreateMenuItem(MiplBlendMode.Screen),
                new MenuSeparator(),
                CreateMenuItem(MiplBlendMode.Overlay),
                CreateMenuItem(MiplBlendMode.SoftLight),
                CreateMenuItem(MiplBlendMode.HardLight),
                new MenuSeparator(),
                CreateMenuItem(MiplBlendMode.Difference),
                CreateMenuItem(MiplBlendMode.Subtract),
                new MenuSeparator(),
                CreateMenuItem(MiplBlendMode.Hue),
                CreateMenuItem(MiplBlendMode.Color),
                CreateMenuItem(MiplBlendMode.Luminosity)
            };

            // The bound list holds the same item objects, so IsChecked changes made through
            // _blendModeMenuItems show in the menu.
            BlendModeList = new ObservableCollection<ICommonMenuItem>(_blendModeMenuItems);
        }
        #endregion
    }
}
