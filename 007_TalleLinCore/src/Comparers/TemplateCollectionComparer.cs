/*
 * Matches template collections by Guid, ignoring case under invariant culture; two null Guids or
 * two null models count as equal, and a null Guid hashes to zero.
 */
using System;
using System.Collections.Generic;
using TalleLin.Core.Templates.Models;

namespace TalleLin.Core.Comparers
{
    internal class TemplateCollectionComparer : IEqualityComparer<INewTemplateCollectionModel>
    {
        public bool Equals(INewTemplateCollectionModel x, INewTemplateCollectionModel y)
        {
            return string.Equals(x?.Guid, y?.Guid, StringComparison.InvariantCultureIgnoreCase);
        }

        public int GetHashCode(INewTemplateCollectionModel obj)
        {
            return obj.Guid == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.Guid);
        }
    }
}
