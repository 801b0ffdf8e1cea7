/*
 * Works out a PresetType from the directory a preset lives in.
 */
using System.IO.Abstractions;
using TalleLin.Core.Templates.Models;

namespace TalleLin.Core.Templates.Factories;

public interface ITemplateTypeResolver
{
    PresetType GetTypeByDirectory(IDirectoryInfo directoryInfo);
}
