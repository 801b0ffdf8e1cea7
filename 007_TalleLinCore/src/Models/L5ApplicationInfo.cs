/*
 * Supplies fixed identity values on top of BaseApplicationInfo. The bundle id is the only value
 * that varies, switching on the inherited IsWindowsStore flag.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Special;

#nullable enable
namespace TalleLin.Core.Models;

/// <summary>
/// The constructor only forwards IPathsProvider to the base class. Every override is a constant or
/// a single conditional expression.
/// </summary>
public class L5ApplicationInfo : BaseApplicationInfo
{
    public override string AppNameLicensing => "Aperty";

    /// <inheritdoc/>
    public override BundleIdEnum BundleId =>
        IsWindowsStore ? BundleIdEnum.PS5L_Network : BundleIdEnum.PS5L_Blackjack;

    /// <inheritdoc/>
    public override ApplicationIDEnum ApplicationID => ApplicationIDEnum.L7;

    /// <inheritdoc/>
    public override ApplicationTypeEnum ApplicationType => ApplicationTypeEnum.Aperty;

    /// <inheritdoc/>
    public override int DefaultPresetGroupId => 0;

    /// <inheritdoc />
    public L5ApplicationInfo(IPathsProvider pathsProvider) : base(pathsProvider)
    {
    }
}
