using System;

namespace Common.Infrastructure.Interfaces
{
    public interface IAppSettings
    {
        Uri AppIconUri { get; }
    }
}
