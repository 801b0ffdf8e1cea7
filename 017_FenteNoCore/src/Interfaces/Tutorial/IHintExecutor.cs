/*
 * Declares the contract between tutorial hints and the editor: events an implementer raises as the
 * user reaches steps, calls that move the interface to a screen or filter, and paired calls that
 * attach and detach a user action for a filter type.
 */
using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Filters;

namespace FenteNo.Core.Interfaces.Tutorial
{
    public interface IHintExecutor
    {
        void ExportFinished();

        void InstrumentChanged(Common.Infrastructure.Enums.FilterType filterType);

        event Action DevelopCreated;

        event Action GenEraseApplied;

        event Action HookBrush;

        event Action HookExport;

        event Action<FilterType> HookMode;

        void HookUserChange(FilterType filterType, IUserAction userAction);

        event Action LayerSelected;

        void NavigateToAddLayer();

        void NavigateToEdits();

        void NavigateToExport();

        void NavigateToFilter(FilterType filterType);

        void NavigateToTemplate();

        event Action<string> SuggestedTemplateSelected;

        void UnHookUserChange(FilterType filterType, IUserAction userAction);
    }
}
