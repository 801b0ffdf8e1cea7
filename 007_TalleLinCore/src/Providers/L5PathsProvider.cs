/*
 * Adds nothing to DAMPathsProvider and only forwards the application name.
 */
using FenteNo.DAM.Infrastructure.Common;

namespace TalleLin.Core.Providers
{
    public class L5PathsProvider : DAMPathsProvider
    {
        public L5PathsProvider(string applicationName) : base(applicationName)
        {
        }
    }
}
