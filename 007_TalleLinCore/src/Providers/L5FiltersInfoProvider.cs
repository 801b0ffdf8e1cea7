/*
 * Hands out the filters info as the raw bytes of the EffectsInfo.plist resource in this class's
 * assembly, leaving parsing to the caller.
 */
using System.Reflection;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Extensions;

namespace TalleLin.Core.Providers
{
    public class L5FiltersInfoProvider : IFiltersInfoProvider
    {
        private const string PlistFileName = "EffectsInfo.plist";

        public byte[] GetFiltersInfo()
        {
            return Assembly
                .GetExecutingAssembly()
                .ReadFileBytesFromAssembly(PlistFileName);
        }
    }
}
