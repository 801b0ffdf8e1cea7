// Stand-in for the native image engine "mipl" (not rebuilt here): a parameter of an effect of the
// engine's catalogue.
namespace CyraTo
{
    internal sealed class DescribedEffectParameter : IMiplParameter
    {
        private readonly string _name;
        private readonly float _defaultValue;

        public DescribedEffectParameter(string name, float defaultValue)
        {
            _name = name;
            _defaultValue = defaultValue;
        }

        public string GetName() => _name;

        public float GetDefaultValue() => _defaultValue;
    }
}
