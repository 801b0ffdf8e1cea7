/*
 * Root of the categories config: a version, typed as double, plus the read-only list of category
 * configs.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;

public interface ICategoriesRootConfig
{
    double Version { get; }

    IReadOnlyCollection<ICategoryConfig> CategoriesCollection { get; }
}
