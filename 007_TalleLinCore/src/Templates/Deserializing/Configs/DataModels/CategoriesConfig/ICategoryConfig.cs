/*
 * Category config adding an integer modification date, a mutable list of collection strings and a
 * promo flag to the shared metadata.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices.Marshalling;
using System.Text.Json.Serialization;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.Base;

namespace TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;

public interface ICategoryConfig : IConfig
{
    int ModificationDate { get; }

    List<string> Collections { get; }

    /// <summary>
    /// Nullable, so readers must handle a missing title.
    /// </summary>
    string? Title { get; }

    bool IsPromoVersion { get; }
}
