/*
 * Returns the effects groups JSON as text, read from the EditsWin.json resource carried in the
 * assembly that holds this class.
 */
using System.Reflection;
using Common.Infrastructure.Extensions;
using TalleLin.Core.Effects.EffectsGroups;

namespace TalleLin.Core.Providers
{
    internal class EffectsGroupsProvider : IEffectsGroupsProvider
    {
        
        private const string EffectsGroupsJsonFileName = "EditsWin.json";

        public string GetEffectsGroupsJson()
        {
            return Assembly
                .GetExecutingAssembly()
                .ReadFileFromAssembly(EffectsGroupsJsonFileName);
        }

        
    }
}
