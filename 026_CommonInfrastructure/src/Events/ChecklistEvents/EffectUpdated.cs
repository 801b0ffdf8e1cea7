using Common.Infrastructure.Events.EventArgs;
using Prism.Events;

namespace Common.Infrastructure.Events.ChecklistEvents
{
    /// <summary>
    /// Published when the user changed a parameter of an effect.
    /// </summary>
    public class EffectUpdated : PubSubEvent<EffectUpdatedArgs>
    {
    }
}
