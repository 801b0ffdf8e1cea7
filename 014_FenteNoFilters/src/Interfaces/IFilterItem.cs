using System.Collections.Generic;
using Common.Infrastructure.ImageProcessing.Layers;

namespace FenteNo.Filters.Interfaces
{
    public interface IFilterItem
    {
        /// <summary> Получить имя параметра для связывания </summary>
        string GetParamName();

        /// <summary> Получить доступность StackPanel в зависимости от IsVisible свойства </summary>
        bool GetIsVisible(LayerInfo layerInfo);
        
        bool IsRaw { get; }
        
        bool IsEnabled { get; set; }

        /// <summary> Установить значение свойства IsVisible </summary>
        void SetIsVisible(bool isVisible);

        /// <summary>
        /// Children used by CheckVisibilityElements to decide this item's visibility.
        /// </summary>
        List<IFilterItem> GetSubItems();

        /// <summary> Check visibility of all subelements and sets visibility of current element if subelements are not visible </summary>
        void CheckVisibilityElements();
    }
}
