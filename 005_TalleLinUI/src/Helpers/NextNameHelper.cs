/*
 * Picks a name: name itself if allNames has no items, otherwise the first "name N", counting N
 * from 1, not already in allNames.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Extensions;

namespace TalleLin.UI.Helpers;

public static class NextNameHelper
{
	public static string GetNextName(IEnumerable<string> allNames, string name)
	{
		int num = 1;
		if (allNames.HasItems())
		{
			string text;
			// Example: allNames {"A 1", "A 3"} and name "A" tries "A 1", then returns "A 2".
			do
			{
				text = $"{name} {num}";
				num++;
			}
			while (allNames.Contains(text));
			return text;
		}
		return name;
	}
}
