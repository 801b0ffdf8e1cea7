/*
 * Returns the effects layout JSON as text, read from the EffectsLayoutWin.json resource in the
 * assembly that holds this class.
 */
using System.Reflection;
using Common.Infrastructure.Extensions;
using TalleLin.Core.Effects.EffectsLayout;

namespace TalleLin.Core.Providers
{
    internal class EffectsLayoutProvider : IEffectsLayoutProvider
    {
        private const string JsonFileName = "EffectsLayoutWin.json";
        
        public string GetEffectsLayoutJson()
        {
            return Assembly
                .GetExecutingAssembly()
                .ReadFileFromAssembly(JsonFileName);
        }
    }
}
