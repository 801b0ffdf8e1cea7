/*
 * Declares two filter contracts: an assembly-internal store that adds instruments and looks them
 * up by FilterType, and a filter factory that also turns a filter DTO into an OverlayFilterModel.
 */
using Common.Infrastructure.Enums;
using Common.ImageProcessing.Primitives;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using BravoRix.Filters.Models.Filters;
using FenteNo.Filters.Interfaces;
using Common.Core.Interfaces.Filters;



namespace TalleLin.Core.Filters.Factories;

internal interface IInstrumentsStorage
{
    bool TryAdd(IInstrument instrument);

    IInstrument Get(FilterType filterType);
}

public interface IOverlayFilterFactory : IFiltersFactory
{
    OverlayFilterModel CreateOverlayFilterModel(IFilterDTO filter);
}
