/*
 * A spacer item whose vertical offset is the numeric value of a MarginItemsEnum member. It can be
 * limited to one layer.
 */
using System.Windows;
using Common.Infrastructure.ImageProcessing.Layers;
using FenteNo.Filters.ViewModels.Base;

namespace FenteNo.Filters.ViewModels
{
    public class MarginItemViewModel : BaseFilterItem
    {
        private readonly LayerInfo? _layerInfo;
        private bool _isShowed = false;

        public double VerticalOffset { get; }

        public bool IsShowed
        {
            get => _isShowed;
            set => SetProperty(ref _isShowed, value);
        }

        public MarginItemViewModel(MarginItemsEnum verticalOffset, LayerInfo? layerInfo = null)
        {
            _layerInfo = layerInfo;
            // The enum member is cast to int and stored as a double offset.
            VerticalOffset = (int)verticalOffset;
            IsShowed = true;
        }

        public override bool GetIsVisible(LayerInfo layerInfo)
        {
            // Without a layer the spacer is visible for every layer; with one, only for a layer
            // equal to it.
            return _layerInfo == null || layerInfo == _layerInfo;
        }

        public override void SetIsVisible(bool isVisible)
        {
            IsShowed = isVisible;
        }
    }
}
