/*
 * Holds filter DTOs in a list and exposes them as an indexable collection. Add and Insert both
 * append, so items stay in insertion order. RemoveAt and Remove (through RemoveAt) rebuild the
 * backing list from the remaining items by replaying Add over them in order.
 */
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Extensions;
using System.Collections;
using System.Collections.Generic;

namespace BravoRix.Core.Helpers;

internal class SortedFilters<T> : IExtendedReadOnlyCollection<T>
	where T : IFilterDTO
{
	private List<T> _filters;
	public T this[int index] { get { return _filters[index]; } }
	public SortedFilters(IList<T> filters)
	{
		_filters = filters.ToListNullSafe();
	}
	public SortedFilters()
	{
		_filters = new List<T>();
	}
	public int Count => _filters.Count;
	public bool IsReadOnly => false;
	public void Add(T item)
	{
		Insert(item);
	}

	public void Clear()
	{
		_filters.Clear();
	}

	public IEnumerator<T> GetEnumerator()
	{
		return _filters.GetEnumerator();
	}

	public int IndexOf(T item)
	{
		return _filters.IndexOf(item);
	}
	public void Insert(T item)
	{
		_filters.Add(item);
	}
	/// <summary>
	/// Only the first item found by IndexOf's default equality is removed; a missing item returns
	/// false and leaves the list untouched.
	/// </summary>
	public bool Remove(T item)
	{
		var index = IndexOf(item);
		if (index < 0)
		{
			return false;
		}
		RemoveAt(index);
		return true;
	}
	public void RemoveAt(int index)
	{
		_filters.RemoveAt(index);
		// Example: [a, b, c] with RemoveAt(1) becomes [a, c], then is copied into a fresh list as
		// [a, c].
		ReinitFilters(_filters);
	}
	IEnumerator IEnumerable.GetEnumerator()
	{
		return _filters.GetEnumerator();
	}
	/// <summary>
	/// The parameter still refers to the old list after _filters is reassigned, so its items can be
	/// re-added to the new one.
	/// </summary>
	private void ReinitFilters(IList<T> filters)
	{
		_filters = new List<T>();
		filters.ForEachNullSafe(Add);
	}
}
