/*
 * Builds a sort menu of two selectable groups, sort types and then directions, with a separator
 * between them, and keeps a SortSettingsDataModel in step with them. User picks arrive through
 * each group's SelectionChanged and update the model and the caption. They then fire
 * SortSettingsChanged and send an analytics event. SetSortSettings applies settings from outside
 * and fires the same event without analytics. Derived classes choose which sort types appear by
 * overriding GetSortTypes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators.CommandManagers;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using Common.Web.Helpers;
using Common.Localizer.Helpers;
using FenteNo.DAM.Infrastructure.Enums;
using FenteNo.DAM.Infrastructure.DataModels;
using Common.UI.DataModels.Abstract;

namespace FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Sorting
{
  public abstract class SortSettingsMenuItems : MenuItemsCollection
  {
    public event Action<SortSettingsDataModel> SortSettingsChanged;

    private string _currentSortTypeText;

    private readonly SortSettingsDataModel _currentSettings;
    private readonly MenuSelectableGroup<SortTypeEnum> _sortTypeItems;
    private readonly MenuSelectableGroup<ListSortDirection> _sortDirectionItems;

    protected abstract IEnumerable<SortTypeEnum> GetSortTypes();

    public string CaptionText { get; } = $"{TranslatorExtension.Translate("Sorting")}:";
    public string CurrentSortTypeText
    {
      get => _currentSortTypeText;
      set
      {
        if ( _currentSortTypeText != value )
        {
          _currentSortTypeText = value;
          RaisePropertyChanged();
        }
      }
    }

    /// <summary>
    /// Listeners receive the caller's settings object, not _currentSettings, which is only updated
    /// field by field by the two setters.
    /// </summary>
    public void SetSortSettings(SortSettingsDataModel settings)
    {
      SetSortType(settings.SortType);
      SetSortDirection(settings.SortDirection);
      RaiseSortSettingsChanged(settings);
    }

    /// <summary>
    /// GetSortTypes is a virtual call made from this constructor, so overrides run before any
    /// derived constructor body and must not depend on derived instance state. No initial type is
    /// applied here, so CurrentSortTypeText stays null until a type is set.
    /// </summary>
    protected SortSettingsMenuItems()
    {
      _currentSettings = new SortSettingsDataModel();

      _sortTypeItems = GetSortTypeItems();
      _sortTypeItems.SelectionChanged += OnSortTypeChanged;

      _sortDirectionItems = GetSortDirectionsItems();
      _sortDirectionItems.SelectionChanged += OnSortDirectionChanged;

      Items.AddRange(_sortTypeItems);
      Items.Add(MenuItemsSeparator);
      Items.AddRange(_sortDirectionItems);

      _sortTypeItems.UpdateIsChecked();
      _sortDirectionItems.UpdateIsChecked();
    }

    private void OnSortTypeChanged(SortTypeEnum selectedSortType)
    {
      SetSortType(selectedSortType);
      RaiseSortSettingsChanged(_currentSettings);
      Analytics.Send(AnalyticsEventsEnum.SetSortings, selectedSortType.GetDescription());
    }

    private void OnSortDirectionChanged(ListSortDirection selectedSortDirection)
    {
      SetSortDirection(selectedSortDirection);
      RaiseSortSettingsChanged(_currentSettings);
      Analytics.Send(AnalyticsEventsEnum.SetSortings, selectedSortDirection.ToString());
    }

    private void SetSortType(SortTypeEnum sortType)
    {
      // If Translate returns "By" and "Name", the caption reads "By Name"; a null translation of
      // the description gives "By " with a trailing space.
      CurrentSortTypeText = $"{TranslatorExtension.Translate("By")} {TranslatorExtension.Translate(sortType.GetDescription()) ?? ""}";
      _currentSettings.SortType = sortType;
      _sortTypeItems.SelectedItem = sortType;
    }

    private void SetSortDirection(ListSortDirection sortDirection)
    {
      _currentSettings.SortDirection = sortDirection;
      _sortDirectionItems.SelectedItem = sortDirection;
    }

    private MenuSelectableGroup<SortTypeEnum> GetSortTypeItems()
    {
      // Item captions are the translated enum descriptions, in the order GetSortTypes yields them.
      return new MenuSelectableGroup<SortTypeEnum>(GetSortTypes(), sortType => TranslatorExtension.Translate(sortType.GetDescription()));
    }

    private static MenuSelectableGroup<ListSortDirection> GetSortDirectionsItems()
    {
      return new MenuSelectableGroup<ListSortDirection>(EnumHelper<ListSortDirection>.GetValues(), sortDirection => TranslatorExtension.Translate(sortDirection.ToString()));
    }

    private void RaiseSortSettingsChanged(SortSettingsDataModel settings)
    {
      SortSettingsChanged?.Invoke(settings);
    }
  }
}
