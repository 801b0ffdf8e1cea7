using System;

namespace FenteNo.DAM.Core.Interfaces.Tutorial
{
    /// <summary>
    /// One step of a tutorial: it listens to the part of the program that its hint points at and
    /// tells when the user did what the hint asks.
    /// </summary>
    public interface IElementStep
    {
        event Action StepExecuted;

        void HookElement();

        void UnHookElement();

        void NavigateTo();
    }
}
