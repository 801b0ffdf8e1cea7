/*
 * Supplies the list of button descriptions for the edit panel, with no arguments to choose among
 * them.
 */
using System.Collections.Generic;
using FenteNo.Filters.DataModels.PanelItems;

namespace FenteNo.Filters.Interfaces
{
    public interface IEditPanelLayoutDeserializer
    {
        List<IButtonInfo> GetButtonsInfo();
    }
}
