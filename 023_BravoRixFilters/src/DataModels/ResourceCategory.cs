/*
 * Groups texture items with a list of tags. The constructor passes each input through
 * OrEmptyIfNull and copies it into a read-only list, so later changes to the sources don't show.
 */
using System.Collections.Generic;
using System.Linq;
using FenteNo.Filters.Interfaces;
using Common.Infrastructure.Extensions;

namespace BravoRix.Filters.DataModels;

public class ResourceCategory
{
	public IReadOnlyList<string> Tags { get; }

	public IReadOnlyList<ITextureItem> Resources { get; }

	public ResourceCategory(IEnumerable<ITextureItem> resources, IEnumerable<string> tags)
	{
		Tags = tags.OrEmptyIfNull().ToList().AsReadOnly();

		Resources = resources.OrEmptyIfNull().ToList().AsReadOnly();
	}
}
