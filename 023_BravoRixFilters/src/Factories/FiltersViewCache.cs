/*
 * Caches one view per filter type and hands each cached view out once per cycle. The first
 * GetOrAdd for a key since Reset returns the cached view, or builds and stores one. Later calls
 * for that key build a fresh view that is not cached. Reset starts a new cycle without dropping
 * any views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Enums;
using FenteNo.Filters.Interfaces;

namespace BravoRix.Filters.Factories;

public class FiltersViewCache
{
	private readonly Dictionary<FilterType, IFilterView> _viewsCache = new Dictionary<FilterType, IFilterView>();
	private readonly HashSet<FilterType> _usedItems = new HashSet<FilterType>();

	#region [  Methods  ]

	public IFilterView GetOrAdd(FilterType key, Func<FilterType, IFilterView> factoryMethod)
	{
		return GetOrAdd(key, () => factoryMethod.Invoke(key));
	}

	public IFilterView GetOrAdd(FilterType key, Func<IFilterView> factoryMethod)
	{
		IFilterView item;
		if (!_usedItems.Contains(key))
		{
			if (!_viewsCache.TryGetValue(key, out item))
			{
				item = factoryMethod.Invoke();
				// A null from the factory is returned but not stored, so the next cycle calls the
				// factory again.
				if (item != null)
					_viewsCache[key] = item;
			}
			_usedItems.Add(key);
		}
		else
		{
			item = factoryMethod.Invoke();
		}

		return item;
	}

	public void ReplaceFilterView(FilterType key, IFilterView view)
	{
		if (_viewsCache.TryGetValue(key, out _))
		{
			_viewsCache[key] = view;
		}
		else
		{
			_viewsCache.Add(key, view);
		}
	}

	/// <summary>
	/// Drops only the view; the key's used mark stays until Reset.
	/// </summary>
	public void Remove(FilterType filterType)
	{
		_viewsCache.Remove(filterType);
	}

	public void Reset()
	{
		_usedItems.Clear();
	}
	#endregion
}
