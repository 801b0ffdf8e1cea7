using Common.ImageProcessing.Base.Parameters;

namespace CyraTo.Custom
{
    /// <summary>
    /// One effect parameter as the engine reports it: a copy, so later changes in the engine do
    /// not show in it.
    /// </summary>
    public class Parameter : IParameter
    {
        private readonly string _name;
        private readonly float _value;
        private readonly float _defaultValue;
        private readonly object _optionalData;

        public Parameter(string name, float value, float defaultValue, object optionalData)
        {
            _name = name;
            _value = value;
            _defaultValue = defaultValue;
            _optionalData = optionalData;
        }

        public string GetName() => _name;

        public float GetValue() => _value;

        public float GetDefaultValue() => _defaultValue;

        public object GetOptionalData() => _optionalData;
    }
}
