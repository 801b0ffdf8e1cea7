/*
 * Presents one light spot of a filter. It pairs the light's on/off button with its hue and
 * saturation sliders and its two angle effects, and exposes a color, a 0-to-1 position, a hidden
 * flag and a two-entry context menu. The constructor takes the light number from the button's
 * parameter name. The angle effects are only looked up in Subscribe, so Subscribe must run before
 * position reads or writes give real values. After that, button and slider events keep IsHidden,
 * the menu label and Color current.
 */
using Common.Infrastructure.Interfaces;
using Common.Localizer.Helpers;
using Common.UI.Colors;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common.Core.Interfaces.Filters;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Filters.ViewModels.BaseEffects;
using FenteNo.Filters.ViewModels.Buttons;
using BravoRix.Filters.Models.Filters;

namespace BravoRix.Filters.ViewModels
{
    public class LightViewModel : BaseFilterItem, IStudioLightSpot
    {
        private const string HideMenuTitle = "Hide";
        private const string ShowMenuTitle = "Show";

        /// <summary>
        /// Source of visibility: its Value being true means the light is shown, and both Hide and
        /// the hide command go through its ShowHideLight.
        /// </summary>
        private readonly LightButtonViewModel _lightButtonViewModel;
        private readonly AIFaceDepthFilterModel _filterModel;

        /// <summary>
        /// Found by parameter name in the constructor; Subscribe and Unsubscribe reach their models
        /// without a null check, so the items must contain both sliders.
        /// </summary>
        private readonly SliderViewModel _hue;
        private readonly SliderViewModel _saturation;

        private ObservableCollection<ICommonMenuItem> _contextMenuItems;
        private bool _isHidden;
        private bool _isCanRemoveLights;
        private Color _color;
        private DelegateCommand _hideCommand;
        private DelegateCommand _removeCommand;
        private SelectableMenuItem _showHideMenu;
        private Point _relativePosition;
        private bool _isSelected;
        /// <summary>
        /// Null until InitParams runs from Subscribe; while null, UpdateLightPosition treats each
        /// angle as 0.
        /// </summary>
        private IEffectDTO _angleH;
        private IEffectDTO _angleV;


        public ObservableCollection<ICommonMenuItem> ContextMenuItems => _contextMenuItems;

        public DelegateCommand HideCommand => _hideCommand ?? (_hideCommand = new DelegateCommand(HideCommandExecute, HideCommandCanExecute));

        public DelegateCommand RemoveCommand => _removeCommand ?? (_removeCommand = new DelegateCommand(RemoveCommandExecute, RemoveCommandCanExecute));


        /// <summary>
        /// Picks the angle effects and is the value RemoveItem reports; stays 0 when the parameter
        /// name has no numeric suffix.
        /// </summary>
        public int Index { get; init; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);

        }

        public Color Color
        {
            get => _color;
            set => SetProperty(ref _color, value);
        }

        public string Caption { get; }

        public event Action<int> RemoveItem;

        public ObservableCollection<IFilterItem> Items { get; }

        public bool IsHidden
        {
            get => _isHidden;
            set => SetProperty(ref _isHidden, value);
        }

        public Point RelativePosition
        {
            get => _relativePosition;
            set => SetProperty(ref _relativePosition, value);
        }


        public LightViewModel(FilterModel filterModel, LightButtonViewModel item, IEnumerable<IFilterItem> items)
        {
            _filterModel = filterModel as AIFaceDepthFilterModel;
            Items = new ObservableCollection<IFilterItem>(items);

            // Takes the text after the last underscore: a name like "Light_3" gives Index 3, while
            // a null name or a non-numeric suffix leaves Index at 0.
            if (int.TryParse(item.GetParamName()?.Split('_')?.LastOrDefault(), out var index))
            {
                Index = index;
            }

            var switchViewModel = Items.OfType<ItemsEnablingSwitchViewModel>().FirstOrDefault();
            if (switchViewModel?.Texture != null)
            {
                switchViewModel.Texture.Checked += OnTextureEnabled;
                switchViewModel.Texture.Unchecked += OnTextureDisabled;
            }
            
            _lightButtonViewModel = item;
            _hue ??= Items.Where(x => x.GetParamName().Contains("Hue")).Cast<SliderViewModel>()?.FirstOrDefault();
            _saturation ??= Items.Where(x => x.GetParamName().Contains("Saturation")).Cast<SliderViewModel>()?.FirstOrDefault();
            
            UpdateIsHiddenValue();
            UpdateColor();
            UpdateLightPosition();
        }

        private void OnTextureEnabled(object sender, EventArgs e)
        {
        }
        private void OnTextureDisabled(object? sender, EventArgs e)
        {
        }

        /// <summary>
        /// Builds the context menu only once but adds handlers on every call, so each call should
        /// be matched by Unsubscribe. InitParams must come before UpdateLightPosition, which reads
        /// the angle effects it sets, and UpdateIsHidden relabels the new menu, which starts as
        /// Hide.
        /// </summary>
        public void Subscribe()
        {
            if (_contextMenuItems == null)
            {
                _contextMenuItems = GetContextMenu();
            }

            _lightButtonViewModel.ValueChanged += OnValueChanged;
            _hue.Model.ValueChanged += OnColorValueChanged;
            _saturation.Model.ValueChanged += OnColorValueChanged;

            InitParams();
            OnColorValueChanged();
            UpdateIsHidden();
            UpdateLightPosition();
        }

        public void Unsubscribe()
        {
            _lightButtonViewModel.ValueChanged -= OnValueChanged;
            _hue.Model.ValueChanged -= OnColorValueChanged;
            _saturation.Model.ValueChanged -= OnColorValueChanged;
        }

        /// <summary>
        /// Does nothing when the light is already hidden.
        /// </summary>
        public void Hide()
        {
            if (!IsHidden)
            {
                _lightButtonViewModel.ShowHideLight();
                UpdateIsHidden();
            }
        }

        public void FilterValuesUpdated(bool isCanRemoveLights)
        {
            _isCanRemoveLights = isCanRemoveLights;
            // Makes the Remove menu item query RemoveCommandCanExecute again so it picks up the
            // new flag; until this is first called, Remove stays disabled.
            RemoveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Items that can reset themselves do so; for the others, the effect with the same
        /// parameter name is set back to its DefaultValue, and items with no such effect are
        /// skipped.
        /// </summary>
        public void ResetParameters()
        {
            foreach (var item in Items)
            {
                if (item is IResettableFilterItem resettableItem)
                {
                    resettableItem.Reset();
                }
                else
                {
                    var effect = _filterModel.GetEffect(item.GetParamName());
                    effect?.UpdateValue(effect.DefaultValue);
                }
            }
        }

        

        public void UpdateLightPosition()
        {
            var angleH = _angleH?.Value ?? 0;
            var angleV = _angleV?.Value ?? 0;
            // Maps each angle linearly so that -180 gives 0 and 180 gives 1; X comes from the
            // vertical angle. Example: AngleV 90 and AngleH -90 give (270/360, 90/360) = (0.75,
            // 0.25).
            RelativePosition = new Point((angleV + 180) / 360, (angleH + 180) / 360);
        }

        /// <summary>
        /// Passes the point's values on as given, X to the vertical effect and Y to the horizontal.
        /// Both effects must already be set by Subscribe, because a null dictionary key throws.
        /// </summary>
        public Dictionary<IEffectDTO, double> GetNewLightData(Point position)
        {
            return new Dictionary<IEffectDTO, double>()
            {
                [_angleV] = position.X,
                [_angleH] = position.Y
            };
        }

        public Dictionary<IEffectDTO, double> GetCurrentLightData()
        {
            return new Dictionary<IEffectDTO, double>()
            {
                [_angleV] = _angleV.Value,
                [_angleH] = _angleH.Value
            };
        }

        /// <summary>
        /// Resets visibility, parameters and position first, then reads back position and hidden
        /// state so the view matches the reset values.
        /// </summary>
        public void InitBeforeAdd()
        {
            ResetShowHideLight();
            ResetParameters();
            ResetPosition();

            UpdateLightPosition();
            UpdateIsHidden();
        }

        private void ResetPosition()
        {
            // Skipped unless both effects exist; the defaults use the same axis order as
            // GetNewLightData, with vertical as X.
            if (_angleH != null && _angleV != null)
            {
                _filterModel.SetLightPosition(this, new Point(_angleV.Default, _angleH.Default), true);
            }
        }

        private void InitParams()
        {
            // Index 2, for example, looks up AngleH_2 and AngleV_2.
            _angleH = _filterModel.GetDTO().GetEffect($"AngleH_{Index}");
            _angleV = _filterModel.GetDTO().GetEffect($"AngleV_{Index}");
        }

        private void OnValueChanged(double value)
        {
            UpdateIsHidden();
        }

        private void UpdateIsHidden()
        {
            UpdateIsHiddenValue();

            if (_showHideMenu != null)
            {
                // The label names the action: a hidden light shows Show and a visible one shows
                // Hide. There is nothing to relabel before Subscribe builds the menu.
                _showHideMenu.Name = IsHidden ? ShowMenuTitle.Translate() : HideMenuTitle.Translate();
            }
        }

        private void OnColorValueChanged()
        {
            UpdateColor();
        }

        private void UpdateColor()
        {
            if (_hue != null && _saturation != null)
            {
                // Saturation is divided by 100 and brightness is fixed at 1, so hue 120 with
                // saturation 50 becomes HSV(120, 0.5, 1).
                Color = ColorsConverter.ConvertHSVToColor(_hue.Value, _saturation.Value / 100, 1d);
            }
        }

        private void UpdateIsHiddenValue()
        {
            IsHidden = !_lightButtonViewModel.Value;
        }

        private ObservableCollection<ICommonMenuItem> GetContextMenu()
        {
            _showHideMenu = new SelectableMenuItem(HideMenuTitle.Translate(), HideCommand);
            
            return new ObservableCollection<ICommonMenuItem>()
            {
                _showHideMenu,
                new SelectableMenuItem("Remove".Translate(), RemoveCommand)
            };
        }

        private void ResetShowHideLight()
        {
            _lightButtonViewModel.ResetShowHideLight();
        }

        private void HideCommandExecute()
        {
            _lightButtonViewModel.ShowHideLight();
            UpdateIsHidden();
        }

        private bool HideCommandCanExecute()
        {
            return true;
        }

        private void RemoveCommandExecute()
        {
            RemoveItem?.Invoke(Index);
        }

        private bool RemoveCommandCanExecute()
        {
            return _isCanRemoveLights;
        }
    }
}
