using System.Collections.Generic;
using CyraTo;

namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// Parameters are looked up by effect identifier; optional data by effect and parameter names.
    /// </summary>
    public interface IEffectParameterFactory
    {
        List<IMiplParameter> GetEffectParameters(string effectIdentifier);

        object GetOptionalData(string nameEffect, string nameParameter);
    }
}
