using FenteNo.Filters.Tabs;
using System;

namespace TalleLin.UI.ViewModels.RightPanel.Masking
{
    /// <summary>
    /// Represents the masking tab navigator.
    /// </summary>
    /// <seealso cref="ITabNavigator{BaseMaskingTabContent}" />
    public class MaskingTabNavigator : ITabNavigator<BaseMaskingTabContent>
    {
        /// <summary>
        /// Occurs when the tab is navigated.
        /// </summary>
        public event Action<BaseMaskingTabContent> Navigated;

        /// <summary>
        /// Occurs when back is navigated.
        /// </summary>
        public event Action BackNavigated;

        /// <summary>
        /// Navigates using specified tabContent.
        /// </summary>
        /// <param name="tabContent">Content of the tab.</param>
        public void Navigate(BaseMaskingTabContent tabContent)
        {
            // With no subscriber the call is silently dropped; CanNavigate reports whether a
            // Navigated handler exists.
            Navigated?.Invoke(tabContent);
        }

        /// <summary>
        /// Navigates back.
        /// </summary>
        public void NavigateBack()
        {
            // Has no effect when nothing subscribes to BackNavigated.
            BackNavigated?.Invoke();
        }

        /// <summary>
        /// Determines whether this instance can navigate.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can navigate; otherwise, <c>false</c>.
        /// </returns>
        public bool CanNavigate()
        {
            // Only Navigated is checked; a subscriber to BackNavigated alone still reports false.
            return Navigated != null;
        }
    }
}
