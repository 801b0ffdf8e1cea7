/*
 * Metadata shared by collection and category configs. Version is a double, and the creation date
 * stays an unparsed string.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TalleLin.Core.Templates.Deserializing.Configs.DataModels.Base;

public interface IConfig
{
    string Name { get; }

    string Identifier { get; }

    IReadOnlyCollection<string> Tags { get; }

    double Version { get; }

    string OriginalCreationDate { get; }

    string Description { get; }
}
