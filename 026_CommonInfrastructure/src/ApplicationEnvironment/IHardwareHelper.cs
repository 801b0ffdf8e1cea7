using Common.Web.Models;

namespace Common.Infrastructure.ApplicationEnvironment
{
    public interface IHardwareHelper
    {
        /// <summary>
        /// An identifier of this user on this machine that stays the same across sessions.
        /// </summary>
        string GetUserHID();

        /// <summary>
        /// The machine's identifier, made by the generator from the machine's hardware.
        /// </summary>
        string GetHID(HardwareIDGeneratorV3 generator);

        string GetWindowsVersion();
        string GetWindowsBuild();
        string GetDeviceModel();
        string GetProcessorsNames();
        string GetRam();
        string GetVideos();
        string GetAllResolutions();
    }
}
