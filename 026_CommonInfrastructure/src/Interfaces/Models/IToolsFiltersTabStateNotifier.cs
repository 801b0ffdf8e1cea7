using System;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Models
{
    /// <summary>
    /// Tells listeners when the right panel's tools and filters tabs change.
    /// </summary>
    public interface IToolsFiltersTabStateNotifier
    {
        event Action TabChanged;

        event Action<ButtonType> TabNavigated;
    }
}
