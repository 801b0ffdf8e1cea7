/*
 * Navigates among tab contents of one type, raising Navigated with the target or BackNavigated,
 * and reports whether navigation is allowed.
 */
using System;
using FenteNo.Filters.Tabs.Content.Interfaces;

namespace FenteNo.Filters.Tabs
{
    public interface ITabNavigator<T> where T : ITabContent
    {
        event Action<T> Navigated;
        
        event Action BackNavigated;
        
        void Navigate(T tabContent);
        
        bool CanNavigate();
    }
}
