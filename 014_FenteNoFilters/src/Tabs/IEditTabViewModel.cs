/*
 * Edit tab content keyed by ButtonType. It adds panel visibility, tools and masking flags, and
 * calls for building filter views, leaving tool mode, opening and closing the panel, refine-mask
 * mode, and asynchronous navigation toward another button type.
 */
using System.Threading.Tasks;
using Common.Infrastructure.Enums;
using FenteNo.Filters.Tabs.Content.Interfaces;

namespace FenteNo.Filters.Tabs
{
    public interface IEditTabViewModel : ITabContent<ButtonType>
    {
        bool IsPanelVisible { get; }
        
        bool IsToolsTab { get; }

        bool MaskingAvailable { get; }

        void CreateFiltersView();

        void ExitToolMode();

        void PanelClosed();

        void PanelOpened();

        void StartRefineMaskMode();

        Task StartNavigateFromAsync(ButtonType navigateToButtonType);
    }
}
