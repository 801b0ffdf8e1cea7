/*
 * Holds a named group of PresetViewModels for a templates list, along with the preset type it was
 * built for, a selected preset, an amount and an expanded flag; each property raises change
 * notifications through SetProperty.
 */
using Common.MVVM;
using TalleLin.Core.Templates.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TalleLin.UI.ViewModels.RightPanel.Templates
{
	public class CollectionViewModel : ObservableItem
	{
		private int _amount;
		private string _name;
		private PresetViewModel _selectedPreset;
		private PresetType _templateType;
		private bool _isCollectionExpanded;

		public ObservableCollection<PresetViewModel> PresetsList { get; private set; }

		public List<INewPresetModel> PresetsModelsList
		{
			get
			{
				// Builds a new list on every read, taking each preset's Model in list order, so
				// changes to the returned list don't alter PresetsList.
				return PresetsList.Select(x => x.Model).ToList();
			}
		}

		public PresetViewModel SelectedPreset
		{
			get => _selectedPreset;
			set => SetProperty(ref _selectedPreset, value);
		}

		public int Amount
		{
			get => _amount;
			set => SetProperty(ref _amount, value);
		}

		public string Name
		{
			get => _name;
			set => SetProperty(ref _name, value);
		}

		public bool IsCollectionExpanded
		{
			get => _isCollectionExpanded;
			set => SetProperty(ref _isCollectionExpanded, value);
		}


		public CollectionViewModel(PresetType templateType, IEnumerable<PresetViewModel> items, string name)
		{
			_templateType = templateType;

			Name = name;

			PresetsList = new ObservableCollection<PresetViewModel>(items);
		}
	}
}
