/*
 * Describes a built-in user template collection for display. Its names are derived from the
 * collection type, and its big and small pictures are loaded from resources embedded in the
 * assembly that contains this class.
 */
using System.Reflection;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Images;
using Common.Localizer.Helpers;

namespace TalleLin.Core.Templates.Models.UserTemplates;

public class UserTemplateCollectionModel : IVisualItem
{
    /// <summary>
    /// For a type named Xy, the resources read are xy_big.png and xy_small.png, because the whole
    /// name is lower-cased after the suffix is appended.
    /// </summary>
    private const string BigPngSuffix = "_big.png";
    private const string SmallPngSuffix = "_small.png";
    private readonly IImageFactory _imageFactory;

    public string Name { get; }
    public string LocalizedName { get; }
    public string ShortDescription { get; }
    public string LongDescription { get; }
    public LazyImageControl BigLazyImage { get; }
    public LazyImageControl SmallLazyImage { get; }

    public UserTemplateCollectionModel(IImageFactory imageFactory, UserTemplateCollectionType type,
        string longDescription, string shortDescription)
    {
        _imageFactory = imageFactory;
        ShortDescription = shortDescription;
        // Both images are read and wrapped in the constructor, so creating the model performs the
        // resource reads synchronously.
        BigLazyImage = GetImage(GetBigImageName(type));
        SmallLazyImage = GetImage(GetSmallImageName(type));
        Name = type.GetDescription();
        // Name keeps the untranslated description, while LocalizedName holds the translated one.
        LocalizedName = type.GetDescription().Translate();
        LongDescription = longDescription;
    }

    private LazyImageControl GetImage(string name)
    {
        var bitmapFrame = GetImageBytes(name);
        return _imageFactory.CreateLazyImage(bitmapFrame);
    }

    private static string GetSmallImageName(UserTemplateCollectionType type)
    {
        return $"{type.ToString()}{SmallPngSuffix}".ToLowerInvariant();
    }

    private static string GetBigImageName(UserTemplateCollectionType type)
    {
        return $"{type.ToString()}{BigPngSuffix}".ToLowerInvariant();
    }

    private static byte[] GetImageBytes(string name)
    {
        return Assembly.GetExecutingAssembly().ReadFileBytesFromAssembly(name);
    }
}
