/*
 * Base for filters that put a texture picker at the top of their item list. Subclasses build the
 * textures view model and react to texture changes. This class listens to TextureChanged only
 * between StartExpand and StartCollapse, resets the picker together with the filter, and records
 * whether the last blend mode change came from the user.
 */
using System;
using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Extensions;
using Common.Settings;
using Prism.Events;
using FenteNo.Filters;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.Models.Effects;
using BravoRix.Filters.ViewModels.Textures;

namespace BravoRix.Filters.Models.Filters.Sky;

public abstract class TextureFilterModel : FilterModel
{
	public override event Action<bool> FilterApplicableChanged;

	protected TexturesViewModel TexturesViewModel { get; private set; }

	/// <summary>
	/// False while no textures view model exists.
	/// </summary>
	protected bool IsAnyTextureSelected => TexturesViewModel?.IsTextureObjectSelected ?? false;

	public bool IsBlendModeChangedByUser { get; private set; }

	protected TextureFilterModel(
		IFilterDTO filter,
		IEffectsFactory effectsFactory,
		IEditsManager editsManager,
		IMaskManager maskManager,
		IFiltersAvailabilityProvider filtersAvailabilityProvider,
		IEventAggregator eventAggregator,
		IDescriptionInfoProvider descriptionInfoProvider
	) : base
	(
		filter,
		effectsFactory,
		editsManager,
		maskManager,
		filtersAvailabilityProvider,
		eventAggregator,
		descriptionInfoProvider
	)
	{ }

	public override List<IFilterItem> GetFilterItems()
	{
		var items = base.GetFilterItems();

		var datamodel = GetTexture();
		// Each call builds a new textures view model, which then goes in at index 0.
		TexturesViewModel = GetTexturesViewModel(datamodel);

		items.Insert(0, TexturesViewModel);

		return items;
	}

	public override void StartExpand()
	{
		// Subscribing here and unsubscribing in StartCollapse means texture changes reach the
		// subclass only while the filter is expanded.
		if (TexturesViewModel != null)
			TexturesViewModel.TextureChanged += OnTextureChanged;
		base.StartExpand();
	}

	public override void StartCollapse()
	{
		if (TexturesViewModel != null)
			TexturesViewModel.TextureChanged -= OnTextureChanged;
		base.StartCollapse();
	}

	public override void Reset()
	{
		base.Reset();
		// Reset and Delete use TexturesViewModel without a null check, so GetFilterItems must have
		// run first.
		TexturesViewModel.Reset();
	}

	public override void SetBlendMode(CyraTo.MiplBlendMode blendMode, bool isChangedByUser = false)
	{
		base.SetBlendMode(blendMode, isChangedByUser);
		// Because isChangedByUser defaults to false, any call not flagged as coming from the user
		// clears the flag.
		IsBlendModeChangedByUser = isChangedByUser;
	}

	public override void Delete()
	{
		base.Delete();
		TexturesViewModel.Reset();
	}

	protected abstract void OnTextureChanged(ResourceInfo resource);

	protected abstract TexturesViewModel GetTexturesViewModel(ITextureDataModel datamodel);
}
