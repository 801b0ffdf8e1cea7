/*
 * Holds a set of tabs and the selected index, and maps base visibility onto IsShowed. Executing
 * TabChangedCommand reports the current SelectedTabIndex to TabChanged subscribers. The index must
 * therefore be set before the command runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.ImageProcessing.Layers;
using Prism.Commands;
using FenteNo.Filters.ViewModels.Base;

namespace FenteNo.Filters.ViewModels
{
    public class TabGroupViewModel : BaseFilterItem
    {
        private int _selectedTabIndex;

        private DelegateCommand _tabChangedCommand;

        public event Action<int> TabChanged;

        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set => SetProperty(ref _selectedTabIndex, value);
        }

        public ObservableCollection<TabViewModel> Tabs { get; }

        private bool _isShowed = true;
        public bool IsShowed
        {
            get => _isShowed;
            set => SetProperty(ref _isShowed, value);
        }

        public TabGroupViewModel(List<TabViewModel> tabs)
        {
            // The tabs are copied into a new observable collection, so later changes to the passed
            // list are not seen.
            Tabs = new ObservableCollection<TabViewModel>(tabs);
        }

        public override void SetIsVisible(bool isVisible)
        {
            IsShowed = isVisible;
        }

        public DelegateCommand TabChangedCommand =>
            _tabChangedCommand ?? (_tabChangedCommand = new DelegateCommand(TabChangedCommandExecute));
        
        private void TabChangedCommandExecute()
        {
            // Reports the index at the moment of execution; with no subscribers nothing happens.
            TabChanged?.Invoke(SelectedTabIndex);
        }
    }
}
