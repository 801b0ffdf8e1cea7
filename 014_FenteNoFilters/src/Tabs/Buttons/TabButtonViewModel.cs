/*
 * Base view model for a tab button that wraps one tab content object. The button's label is the
 * translated TypeName of that content. Changes to IsChecked raise a notification and are handed to
 * SetTabIsChecked in subclasses. Layer changes are forwarded to the content.
 */
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Localizer.Helpers;
using Common.MVVM;
using FenteNo.Filters.Tabs.Content.Interfaces;

namespace FenteNo.Filters.Tabs.Buttons
{
    public abstract class TabButtonViewModel<TContent> : ObservableItem, ITabButton<TContent> where TContent : ITabContent
    {
        protected TContent TabViewModel { get; }
        
        /// <summary>
        /// The label is translated again on every read, not cached.
        /// </summary>
        public virtual string TabButtonName => TabViewModel.TypeName.Translate();

        protected TabButtonViewModel(TContent tabViewModel)
        {
            TabViewModel = tabViewModel;
        }

        public TContent GetTab()
        {
            return TabViewModel;
        }

        private bool _isChecked;
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // An unchanged value raises no notification and does not call SetTabIsChecked.
                if (value != _isChecked)
                {
                    _isChecked = value;
                    RaisePropertyChanged(nameof(IsChecked));
                    SetTabIsChecked(value);
                }
            }
        }

        protected abstract void SetTabIsChecked(bool value);

        public virtual void Click()
        {
        }
        
        public virtual void SetHighlight()
        {
        }

        public virtual void SetCurrentLayer(LayerInfo layerInfo)
        {
            TabViewModel.SetCurrentLayer(layerInfo);
        }
    }
}
