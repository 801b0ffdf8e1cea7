using System.Collections.Generic;

namespace CyraTo
{
    /// <summary>
    /// An engine effect: its name, ID, default parameters and the optional data of its parameters
    /// (a float list, a string, or a list of named float dictionaries).
    /// </summary>
    public class MiplEffect
    {
        private readonly List<IMiplParameter> _defaultParameters;

        public MiplEffect(string name, int id, IEnumerable<IMiplParameter> defaultParameters, IReadOnlyDictionary<string, object> optionalData)
        {
            Name = name;
            Id = id;
            _defaultParameters = new List<IMiplParameter>(defaultParameters ?? new List<IMiplParameter>());
            OptionalData = new Dictionary<string, object>(optionalData ?? new Dictionary<string, object>());
        }

        public string Name { get; }

        public int Id { get; }

        public IReadOnlyDictionary<string, object> OptionalData { get; }

        /// <summary>
        /// A new list each call, so callers may change it.
        /// </summary>
        public List<IMiplParameter> GetDefaultParameters()
        {
            return new List<IMiplParameter>(_defaultParameters);
        }
    }
}
