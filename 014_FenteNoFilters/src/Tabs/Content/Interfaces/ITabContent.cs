/*
 * Content shown in a tab: type name, selection state, back title, current-layer updates and a
 * VisibilityChanged event. It has three navigation hooks: one asynchronous that takes the
 * navigation mode, and two synchronous for arriving and leaving. The generic form adds a Type
 * property constrained to an enum.
 */
using System;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing.Layers;

namespace FenteNo.Filters.Tabs.Content.Interfaces
{
    public interface ITabContent
    {
        string TypeName { get; }
        
        bool IsSelected { get; }

        string BackTitle { get; }
        
        void SetCurrentLayer(LayerInfo layerInfo);

        event Action<bool> VisibilityChanged;
        
        Task OnNavigateToModuleAsync(NavigationToViewEnum currentMode);

        void OnNavigateTo();

        void OnNavigateFrom();
    }
    
    public interface ITabContent<out TTabTypeEnum> : ITabContent where TTabTypeEnum : struct, Enum
    {
        TTabTypeEnum Type { get; }
    }
}
