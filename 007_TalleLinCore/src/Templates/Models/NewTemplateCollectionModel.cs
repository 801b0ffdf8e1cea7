/*
 * Holds one template collection: its presets, folder, config and images. Display texts are
 * translated once in the constructor from the folder's localizations subfolder. Tags, purchase
 * link and promo flag are read from the config on every access. Removing the last preset asks the
 * folder to delete itself if it is empty.
 */
using System.Collections.Generic;
using System.Linq;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels;
using TalleLin.Core.Templates.Navigation;
using System;
using Common.Files.FileSystem;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Images;
using Common.Infrastructure.Interfaces.Managers;
using TalleLin.Core.Templates.Translator;
using System.IO.Abstractions;

namespace TalleLin.Core.Templates.Models;

internal class NewTemplateCollectionModel : INewTemplateCollectionModel
{
    /// <summary>
    /// This is the very list passed to the constructor, so changes made here are visible to anyone
    /// else who holds it.
    /// </summary>
    private readonly List<INewPresetModel> _children;
    private readonly IDirectoryInfo _directory;
    private readonly ICollectionConfig _config;
    private readonly INavigationManager _navigationManager;

    public IReadOnlyCollection<INewPresetModel> Children => _children;
    public LazyImageControl BigLazyImage { get; }
    public LazyImageControl SmallLazyImage { get; }
    public string LongDescription { get; }
    public string Guid { get; }
    public string ShortDescription { get; }
    public IReadOnlyCollection<string> Tags => _config.Tags;
    public string PurchaseLink => _config.PurchaseLink;
    public bool IsPromoVersion => _config.IsPromoVersion;
    public int Order { get; }

    /// <summary>
    ///     <code>
    ///         Localized name
    ///         For translation to any language other than English
    ///     </code>
    /// </summary>
    public string Name { get; }

    /// <summary>
    ///     <code>
    ///         English name
    ///         <see langword="Analytics"/> Purpose
    ///     </code>
    /// </summary>

    public string AnalyticsName { get; }

    public DateTime CreationDate { get; }

    public NewTemplateCollectionModel(List<INewPresetModel> children, IDirectoryInfo directory,
        ICollectionConfig config, LazyImageControl bigImage, LazyImageControl smallImage,
        INavigationManager navigationManager, ITemplateTranslator templateTranslator, int order)
    {
        _children = children;
        _directory = directory;
        _config = config;
        _navigationManager = navigationManager;

        CreationDate = config.FileCreationTime;
        Guid = config.Identifier;
        BigLazyImage = bigImage;
        SmallLazyImage = smallImage;
        Order = order;

        // The path is joined with a literal backslash, so a folder X gives X\localizations.
        var localizationDirectory = _directory.FullName + "\\localizations";
        // AnalyticsName uses DefaultTranslate and Name uses Translate on the same config name,
        // which yields separate strings for analytics and for display.
        AnalyticsName = templateTranslator.DefaultTranslate(config.Name, localizationDirectory);
        Name = templateTranslator.Translate(config.Name, localizationDirectory);
        LongDescription = templateTranslator.Translate(config.LongDescription, localizationDirectory);
        ShortDescription = templateTranslator.Translate(config.Description, localizationDirectory);
    }

    public void OnNavigateTo()
    {
    }

    public void OnNavigateFrom()
    {
    }

    public void AddChildren(IEnumerable<INewPresetModel> children)
    {
        // The input is turned into an array before AddRange, so it is enumerated once, in full,
        // before the list changes.
        _children.AddRange(children.OrEmptyIfNull().WhereNotNull().ToArray());
    }

    public void RemoveChild(INewPresetModel? child)
    {
        if (child == null)
            return;

        // Removing a preset that is not in the list leaves the list as it was, but the empty check
        // below still runs.
        _children.Remove(child);

        // The folder cleanup call is made only when the last child is gone.
        if (IsEmpty())
            _directory.SafeDeleteIfEmpty();
    }

    private bool IsEmpty()
    {
        return _children.Count == 0;
    }
}
