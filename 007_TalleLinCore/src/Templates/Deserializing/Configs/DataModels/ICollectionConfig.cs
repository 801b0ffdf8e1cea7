/*
 * Collection config adding a long description, template list, promo flag and purchase link to the
 * shared metadata.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.Base;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;

namespace TalleLin.Core.Templates.Deserializing.Configs.DataModels;

public interface ICollectionConfig : IConfig
{
    string LongDescription { get; }

    /// <summary>
    /// The only member with a setter, so code can assign the file time after the object is built.
    /// </summary>
    DateTime FileCreationTime { get; set; }

    IReadOnlyList<string> Templates { get; }

    bool IsPromoVersion { get; }

    string PurchaseLink { get; }
}
