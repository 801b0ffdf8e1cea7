/*
 * Part of an effect factory that returns an effect's default parameter list or its optional data,
 * either from a given effect or from one built by name.
 */
using System;
using System.Collections.Generic;
using mipl;

namespace CyraTo
{
    public partial class MiplEffectFactory
    {
        public List<IMiplParameter> GetEffectParameters(MiplEffect effect)
        {
            // A null effect gives null rather than an exception.
            if (effect == null)
                return null;

            List<IMiplParameter> result = effect.GetDefaultParameters();

            GC.KeepAlive(this);

            return result;
        }

        public List<IMiplParameter> GetEffectParameters(string nameEffect) {
            // Builds the effect with ID 0; null comes back when makeEffectWithID returns null.
            MiplEffect effect = makeEffectWithID(nameEffect, 0);

            if (effect == null)
                return null;

            List<IMiplParameter> result = effect.GetDefaultParameters();

            GC.KeepAlive(this);

            return result;
		}

        public object GetOptionalData(string nameEffect, string nameParameter) {
            // There is no null check here; the effect, null or not, goes straight to the overload.
            MiplEffect effect = makeEffectWithID(nameEffect, 0);
            return GetOptionalData(effect, nameParameter);
        }

        public OptionalDataEnum GetOptionalDataType(string nameEffect, string nameParameter) {
            MiplEffect effect = makeEffectWithID(nameEffect, 0);
            return GetOptionalDataType(effect, nameParameter);
        }
    }
}
