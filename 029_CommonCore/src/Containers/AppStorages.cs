using Common.Core.Containers.Models;
using Common.Infrastructure.Interfaces;

namespace Common.Core.Containers
{
    /// <summary>
    /// Objects of the running program that code without a container reaches.
    /// </summary>
    public static class AppStorages
    {
        public static LoaderApp LoaderApp { get; set; }

        public static IAppSettings AppSettings { get; set; }
    }
}
