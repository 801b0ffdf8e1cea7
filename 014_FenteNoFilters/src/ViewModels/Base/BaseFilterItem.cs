/*
 * Supplies inert defaults for filter items: no parameter name, visible on every layer, not raw, a
 * plain enabled flag, no sub-items and no-op visibility hooks. Subclasses override only the parts
 * they need.
 */
using System.Collections.Generic;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.MVVM;
using FenteNo.Filters.Interfaces;

namespace FenteNo.Filters.ViewModels.Base
{
    public abstract class BaseFilterItem : ObservableItem, IFilterItem
    {
        public virtual string GetParamName()
        {
            return null;
        }

        public virtual bool GetIsVisible(LayerInfo layerInfo)
        {
            return true;
        }

        #region IFilterItem implementation

        public virtual bool IsRaw => false;

        public virtual bool IsEnabled { get; set; }

        public virtual void SetIsVisible(bool isVisible)
        {
            // implement in inherited classes if required
        }

        public virtual List<IFilterItem> GetSubItems()
        {
            // A fresh empty list is returned on each call, so a caller that adds to it changes
            // nothing shared with other items.
            return new List<IFilterItem>();
        }

        public virtual void CheckVisibilityElements()
        {
            // implement in inherited classes if required
        }

        #endregion
    }
}
