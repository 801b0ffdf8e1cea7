/*
 * A filter item that carries only a message text and an IsVisible flag, both raising change
 * notifications. IsVisible starts false and is set directly; the inherited SetIsVisible stays a
 * no-op and does not touch it.
 */
using FenteNo.Filters.Interfaces;
using Common.Infrastructure.Interfaces.Filters;

namespace FenteNo.Filters.ViewModels.Base
{
    public class HintViewModel : BaseFilterItem
    {
        private bool _isVisible;
        private string _message;

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public HintViewModel(string message)
        {
            Message = message;
        }
    }
}
