/*
 * Tracks whether a clone has been executed in the current edit, either from a direct CloneExecuted
 * call or from the CLONE entry of stored parameters, and reports that flag as the mode's change
 * state.
 */
using Common.ImageProcessing.Base.Parameters;

namespace TalleLin.UI.Models.Modes.CloneStamp
{
    public class CloneParamsModel
    {
        public const string ModeName = "CLONE";

        private const string CloneParam = "CLONE_GEOMETRY";

        private const double DefaultValue = 0.0;

        public bool IsCloneExecuted { get; private set; }

        public void SetMiplParams(Dictionary<string, List<IParameter>> miplParams)
        {
            // A null dictionary or one without a CLONE key resets the flag to false, but a CLONE
            // list with no CLONE_GEOMETRY entry leaves the flag as it was.
            if (miplParams != null && miplParams.ContainsKey(ModeName))
            {
                miplParams[ModeName].ForEach((param) => SetValue(param));
            }
            else
            {
                InitParams();
            }
        }

        public void CloneExecuted()
        {
            IsCloneExecuted = true;
        }

        public bool IsParamsChanged()
        {
            return IsCloneExecuted;
        }

        private void SetValue(IParameter param)
        {
            if (param.GetName() == CloneParam)
            {
                // Any value other than 0.0 counts as executed: 1.0 gives true, 0.0 gives false.
                IsCloneExecuted = (param.GetValue() != DefaultValue);
            }
        }

        private void InitParams()
        {
            IsCloneExecuted = false;
        }
    }
}
