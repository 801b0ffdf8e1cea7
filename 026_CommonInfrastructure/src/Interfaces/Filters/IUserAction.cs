using System;

namespace Common.Infrastructure.Interfaces.Filters
{
    /// <summary>
    /// Passes on the user's changes of an effect's parameters or of a mask, for tutorial steps
    /// to watch.
    /// </summary>
    public interface IUserAction
    {
        event Action UserChangedEffectParameter;

        event Action UserChangedMask;

        void EffectParameterChanged();

        void MaskChanged();
    }
}
