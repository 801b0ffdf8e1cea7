using System.Collections.Generic;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces
{
    public interface IPanelsVisibilitySettings
    {
        /// <summary>
        /// The modes in which the side panels are hidden.
        /// </summary>
        List<NavigationToViewEnum> ModesToHidePanels { get; }
    }
}
