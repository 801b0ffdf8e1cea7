/*
 * Base class for a drop-down filter item. Subclasses build the menu in GetMenuItems, which is
 * called lazily on first read of MenuItems, and refresh it in OnUpdateItems. ResetMenuItems drops
 * the cached list and the selection so the next read rebuilds them.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Common.Localizer.Helpers;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using FenteNo.Filters.ViewModels.Base;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
  public abstract class DropDownButtonViewModel : BaseFilterItem
  {
    /// <summary>
    /// One separator instance, shared by every drop-down.
    /// </summary>
    protected static MenuSeparator MenuSeparator { get; } = new();

    private string _title;
    private ObservableCollection<ICommonMenuItem> _menuItems;
    private ICommonMenuItem _selectedMenuItem;
    private DelegateCommand _updateItemsCommand;

    public string Title
    {
      get => _title;
      set => SetProperty(ref _title, value);
    }
    
    public ICommonMenuItem SelectedMenuItem
    {
      get => _selectedMenuItem;
      set => SetProperty(ref _selectedMenuItem, value);
    }
    
    public ICommand UpdateContextMenuItemsCommand => _updateItemsCommand ?? (_updateItemsCommand = new DelegateCommand(OnUpdateItems));

    /// <summary>
    /// Built on first read and cached until ResetMenuItems clears it.
    /// </summary>
    public ObservableCollection<ICommonMenuItem> MenuItems => _menuItems ?? (_menuItems = GetMenuItems());

    /// <summary>
    /// Has no initializer, so it stays null unless a subclass overrides it.
    /// </summary>
    public virtual DelegateCommand DropDownOpenCommand { get; }

    public virtual DelegateCommand DropDownCloseCommand { get; }

    protected DropDownButtonViewModel()
    {

    }

    protected abstract ObservableCollection<ICommonMenuItem> GetMenuItems();
    protected abstract void OnUpdateItems();

    /// <summary>
    /// Writes the fields directly instead of using SetProperty, so no change notification is raised
    /// here.
    /// </summary>
    protected void ResetMenuItems()
    {
      _menuItems = null;
      _selectedMenuItem = null;
    }
  }
}
