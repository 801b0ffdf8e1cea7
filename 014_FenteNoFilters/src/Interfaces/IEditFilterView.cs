/*
 * Filter view for an edit that adds active, highlighted and raw state, an edit id and a Hovered
 * event carrying a bool.
 */
using System;
using FenteNo.Filters.DataModels.PanelItems;

namespace FenteNo.Filters.Interfaces
{
    public interface IEditFilterView : IFilterView
    {
        event EventHandler<bool> Hovered;

        bool IsActive { get; set; }

        bool IsEditRaw { get; }

        bool IsHighlighted { get; set; }

        string EditId { get; }
    }
}
