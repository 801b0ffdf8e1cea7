/*
 * Exposes one template collection model and is disposable, so owners dispose it when done.
 */
using System;
using Common.MVVM.ViewModels;
using TalleLin.Core.Templates.Models;

namespace TalleLin.UI.ViewModels.RightPanel.Templates.Interfaces;

public interface ITemplateCollectionViewModel : IDisposable
{
    INewTemplateCollectionModel TemplateCollectionModel { get; }
}
