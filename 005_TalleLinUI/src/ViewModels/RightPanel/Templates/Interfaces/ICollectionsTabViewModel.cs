/*
 * Tab content for one preset collection, with a title, preset type and identifier, plus calls to
 * clear the selection or check it against a PresetInfo.
 */
using System;
using Common.ImageProcessing.Base.Edits;
using Common.MVVM.ViewModels;
using FenteNo.Filters.Tabs.Content.Interfaces;
using TalleLin.Core.Templates.Models;

namespace TalleLin.UI.ViewModels.RightPanel.Templates.Interfaces;

public interface ICollectionsTabViewModel : ITabContent
{
    string Title { get; }
    PresetType Type { get; }
    string Identifier { get; }

    void RemoveSelection();

    void CheckSelection(PresetInfo presetInfo);
}
