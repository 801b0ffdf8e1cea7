/*
 * Records which erase operations (masked erase, dust, wires) have run in the current edit, set
 * either by the Execute calls or from the ERASE entry of stored parameters. IsParamsChanged is
 * true once any of the three flags is set.
 */
using Common.ImageProcessing.Base.Parameters;
using CyraTo.Custom;

namespace TalleLin.UI.Models.Modes.Erase
{
    public class EraseParamsModel
    {
        private const string ModeName = "ERASE";

        private const string NameEraseExecuted = "ERASE_MASKED";
        private const string NameEraseDust = "ERASE_DUST";
        private const string NameEraseWires = "ERASE_WIRES";

        private const double DefaultValue = 0.0;

        public bool IsEraseExecuted { get; private set; }
        public bool IsEraseDust { get; private set; }
        public bool IsEraseWires { get; private set; }

        #region Public methods

        public void SetMiplParams(Dictionary<string, List<IParameter>> miplParams)
        {
            // A null dictionary or a missing ERASE key clears all three flags. A present ERASE
            // list updates only the flags whose names appear in it.
            if (miplParams != null && miplParams.ContainsKey(ModeName))
            {
                miplParams[ModeName].ForEach((param) => SetValue(param));
            }
            else
            {
                InitParams();
            }
        }

        public void EraseExecuted()
        {
            IsEraseExecuted = true;
        }

        public void EraseDustExecuted()
        {
            IsEraseDust = true;
        }

        public void EraseWiresExecuted()
        {
            IsEraseWires = true;
        }

        public bool IsParamsChanged()
        {
            // For example, with only dust erased, this returns true even though IsEraseExecuted is
            // false.
            return IsEraseExecuted || IsEraseDust || IsEraseWires;
        }
        #endregion

        #region Private methods

        private void SetValue(IParameter param)
        {
            // Parameter names other than the three known ones fall through the switch and change
            // nothing. A non-zero value sets the flag, and 0.0 clears it.
            switch (param.GetName())
            {
                case NameEraseExecuted:
                    IsEraseExecuted = (param.GetValue() != DefaultValue);
                    break;
                case NameEraseDust:
                    IsEraseDust = (param.GetValue() != DefaultValue);
                    break;
                case NameEraseWires:
                    IsEraseWires = (param.GetValue() != DefaultValue);
                    break;
            }
        }

        private void InitParams()
        {
            IsEraseExecuted = false;
            IsEraseDust = false;
            IsEraseWires = false;
        }
        #endregion
    }
}
