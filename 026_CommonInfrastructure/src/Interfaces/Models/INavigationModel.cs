using System;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Models
{
    /// <summary>
    /// Switches the main screen's views: the module shown, the strip under it and the web view
    /// over it, and the activation and first views at start.
    /// </summary>
    public interface INavigationModel
    {
        event Action<object> CurrentViewChanged;

        event Action<object> CurrentStripeViewModelChanged;

        event Action<IView> WebViewChanged;

        event Func<NavigationToViewEnum, Task> NavigationStarted;

        void InitViewModels();

        /// <summary>
        /// Shows the activation view; the task ends with whether the licence was activated.
        /// </summary>
        Task<bool> ShowActivationViewAsync();

        void SetFirstActivatedView();

        void ShowFirstViewAfterQualification();

        void ChangePanelVisibilityOnModuleChanged();
    }
}
