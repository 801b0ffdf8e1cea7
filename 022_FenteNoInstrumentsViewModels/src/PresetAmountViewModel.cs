/*
 * Filter item exposing an integer Amount and an image control for the given filter type, along
 * with commands for a committed amount change and a previewed one. The edits manager, filter type
 * and composer storage are stored at construction.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Images;
using Common.Infrastructure.ImageProcessing;
using Prism.Commands;
using FenteNo.Filters.Edits;
using FenteNo.Filters.ViewModels.Base;

namespace FenteNo.Instruments.ViewModels
{
    public class PresetAmountViewModel : BaseFilterItem
    {
        private readonly IEditsManager _editsManager;
        private readonly FilterType _filterType;
        private readonly IImageComposerStorage _composerStorage;

        private int _amount;
        private IImageControl _image;
        private DelegateCommand _amountCommand;
        private DelegateCommand _previewAmountCommand;
        /// <summary>
        /// Property name passed when Amount raises its change notification, so bindings are
        /// notified about "Amount".
        /// </summary>
        private const string ParamName = "Amount";

        public IImageControl Image
        {
            get => _image;
            private set => SetProperty(ref _image, value);
        }

        public int Amount
        {
            get => _amount;
            set => SetProperty(ref _amount, value, ParamName);
        }

        public DelegateCommand AmountCommand
        {
            get { return _amountCommand ?? (_amountCommand = new DelegateCommand(OnAmountChanged)); }
        }

        public DelegateCommand PreviewAmountCommand
        {
            get { return _previewAmountCommand ?? (_previewAmountCommand = new DelegateCommand(OnPreviewAmountChanged)); }
        }

        public PresetAmountViewModel(IEditsManager editsManager, LazyImageControl image, FilterType filterType, IImageComposerStorage composerStorage)
        {
            _editsManager = editsManager;
            _filterType = filterType;
            _composerStorage = composerStorage;
            // GetAmount returns a float that is cast to int, which drops any fractional part;
            // because it returns 0, Amount starts at 0.
            Amount = (int)GetAmount();
            // Waits synchronously for the lazily created image, so the constructor returns only
            // once the image control exists.
            Image = image.GetAsync().Result;
        }

        private void OnPreviewAmountChanged()
        {
        }

        private void OnAmountChanged()
        {
        }

        private float GetAmount()
        {
            return 0;
        }
    }
}
