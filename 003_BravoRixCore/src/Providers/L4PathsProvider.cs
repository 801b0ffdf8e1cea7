/*
 * Adds nothing to DAMPathsProvider and passes the application name straight to its constructor.
 */
using FenteNo.DAM.Infrastructure.Common;

namespace BravoRix.Core.Providers;

public class L4PathsProvider : DAMPathsProvider
{
	public L4PathsProvider(string applicationName)
		: base(applicationName)
	{
	}
}
