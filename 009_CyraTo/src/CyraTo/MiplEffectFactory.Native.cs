using System;
using System.Collections.Generic;
using Common.Core.Interfaces.Filters;

namespace CyraTo
{
    public partial class MiplEffectFactory : IEffectParameterFactory
    {
        /// <summary>
        /// Null when the engine knows no effect of that name.
        /// </summary>
        private MiplEffect makeEffectWithID(string nameEffect, int id)
        {
            return NativeMethods.MakeEffectWithID(nameEffect, id);
        }

        /// <summary>
        /// The parameter's optional data, or null for no effect or no data.
        /// </summary>
        public object GetOptionalData(MiplEffect effect, string nameParameter)
        {
            object result = null;
            if (effect != null && nameParameter != null)
                effect.OptionalData.TryGetValue(nameParameter, out result);

            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Classifies the optional data in this order: a float list, a string, a list of named
        /// float dictionaries. Anything else, null included, gives 0.
        /// </summary>
        public OptionalDataEnum GetOptionalDataType(MiplEffect effect, string nameParameter)
        {
            return GetOptionalData(effect, nameParameter) switch
            {
                List<float> => OptionalDataEnum.ArrayReal,
                string => OptionalDataEnum.String,
                List<Tuple<string, Dictionary<string, float>>> => OptionalDataEnum.ArrayParameter,
                _ => 0
            };
        }
    }
}
