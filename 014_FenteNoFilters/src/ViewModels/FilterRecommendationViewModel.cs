/*
 * Holds an info string and a recommendation string as notifying properties that the constructor
 * sets through their setters. Unlike the label and info items, this class does not translate them.
 */
using Common.MVVM;
using FenteNo.Filters.ViewModels.Base;

namespace FenteNo.Filters.ViewModels
{
    public class FilterRecommendationViewModel : BaseFilterItem
    {
        private string _recommendation;
        private string _info;

        public string Info
        {
            get => _info;
            set => SetProperty(ref _info, value);
        }
        public string Recommendation
        {
            get => _recommendation;
            set => SetProperty(ref _recommendation, value);
        }

        public FilterRecommendationViewModel(string info, string recommendation)
        {
            Info = info;
            Recommendation = recommendation;
        }
    }
}
