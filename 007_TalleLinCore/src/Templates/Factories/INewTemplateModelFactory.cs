/*
 * Assembly-internal factory for preset models: builds a preset from name, uuid, lazy image,
 * directory and order.
 */
using System.IO.Abstractions;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.Navigation;
using Common.Infrastructure.Images;
using Common.ImageProcessing.Base.Edits;

namespace TalleLin.Core.Templates.Factories;

internal interface INewTemplateModelFactory
{
    INewPresetModel CreateTemplate(string name, string uuid, LazyImageControl image, IDirectoryInfo directoryInfo,
       int order);

    /// <summary>
    /// Creates a temporary preset; marked internal, so it is callable only inside this assembly.
    /// </summary>
    internal INewPresetModel CreateTemporaryTemplate();
}
