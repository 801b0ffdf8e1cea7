using System;
using Common.Infrastructure.Interfaces;

namespace Common.Settings.Application
{
    /// <summary>
    /// The fixed settings of one product, given by its start.
    /// </summary>
    public class AppSettings : IAppSettings
    {
        public AppSettings(Uri appIconUri)
        {
            AppIconUri = appIconUri;
        }

        public Uri AppIconUri { get; }
    }
}
