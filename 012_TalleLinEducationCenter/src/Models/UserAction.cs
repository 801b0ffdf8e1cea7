/*
 * Turns calls reporting that the user changed an effect parameter or a mask into the matching
 * events; with no subscriber, each call does nothing.
 */
using Common.Infrastructure.Interfaces.Filters;
using System;

namespace TalleLin.EducationCenter.Models
{
    internal class UserAction : IUserAction
    {
        public event Action UserChangedEffectParameter;
        public event Action UserChangedMask;

        public void EffectParameterChanged()
        {
            UserChangedEffectParameter?.Invoke();
        }

        public void MaskChanged()
        {
            UserChangedMask?.Invoke();
        }

    }
}
