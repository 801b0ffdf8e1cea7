/*
 * Exposes the people layers view model and a PeopleInited event with no arguments.
 */
using System;
using FenteNo.Filters.ViewModels.People;

namespace FenteNo.Filters.Interfaces
{
    public interface IPeopleInstrumentViewModel
    {
        event Action PeopleInited;
        
        PeopleLayersViewModel PeopleLayersViewModel { get; }
    }
}
