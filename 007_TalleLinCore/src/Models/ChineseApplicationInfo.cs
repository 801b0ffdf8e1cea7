using Common.Infrastructure.ApplicationEnvironment;

#nullable enable
namespace TalleLin.Core.Models;

/// <summary>
/// The product as the Chinese injection model describes it: the same product, in its Chinese
/// version.
/// </summary>
public class ChineseApplicationInfo : L5ApplicationInfo
{
    public override bool IsChineseVersion => true;

    /// <inheritdoc />
    public ChineseApplicationInfo(IPathsProvider pathsProvider) : base(pathsProvider)
    {
    }
}
