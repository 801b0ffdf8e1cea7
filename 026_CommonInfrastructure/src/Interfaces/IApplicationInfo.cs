/*
 * Read-only facts about the running program: names, full and short version, bundle identifier, and
 * Chinese-version and store flags.
 */
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces
{
    public interface IApplicationInfo
    {
        string AppName { get; }
        string AppNameLicensing { get; }
        string AppVersionFull { get; }
        string AppVersionShort { get; }
        BundleIdEnum BundleId { get; }
        bool IsChineseVersion { get; }
        bool IsWindowsStore { get; }
    }
}
