/*
 * A tutorial step that completes when the hint executor raises HookBrush: hooking subscribes once,
 * and the first event unsubscribes and then raises StepExecuted.
 */
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.Interfaces.Tutorial;
using System;

namespace TalleLin.EducationCenter.ViewModels
{
    public class BrushStep : IElementStep
    {
        #region fields
        private readonly IHintExecutor _hintExecutor;
        private bool _isHook;
        #endregion
        #region events
        public event Action StepExecuted;
        #endregion
        #region constructors
        public BrushStep(IHintExecutor hintExecutor)
        {
            _hintExecutor = hintExecutor;
        }
        #endregion
        #region methods
        public void HookElement()
        {
            // Unhooking first stops repeated HookElement calls from adding the handler twice.
            UnHookElement();
            _hintExecutor.HookBrush += ModeChanged;
            _isHook = true;
        }
        private void ModeChanged()
        {
            // Unhooks before raising StepExecuted, so one hook yields at most one completion.
            if (_isHook)
            {
                UnHookElement();
                StepExecuted?.Invoke();
            }
        }
        public void UnHookElement()
        {
            if (_isHook)
            {
                _hintExecutor.HookBrush -= ModeChanged;
                _isHook = false;
            }
        }
        public void NavigateTo()
        {
        }
        #endregion
    }
}
