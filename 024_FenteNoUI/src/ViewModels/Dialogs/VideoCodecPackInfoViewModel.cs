/*
 * Drives a dialog that shows a Microsoft Store product, waits for the user to install or cancel,
 * and then buys the product if needed and downloads and installs it while reporting progress.
 * Process fills the bindable properties from the Store listing, then awaits a
 * TaskCompletionSource. InstallCommand completes it with true and CancelCommand with false. During
 * the download, Process polls a CancellationTokenSource that CancelCommand also triggers. Process
 * returns true only when the package install reports Completed.
 */
using Prism.Commands;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Common.MVVM;
using Windows.Services.Store;
using WinRT.Interop;

namespace FenteNo.UI.ViewModels.Dialogs
{
    public class VideoCodecPackInfoViewModel : ObservableItem
    {
        private string _description;
        private string _title;
        private string _price;
        private BitmapSource _logo;

        private bool _isBusy;
        private bool _isInstalling;
        private int _installingProgress;

        /// <summary>
        /// Completes once, with true from InstallCommand or false from OnCancel. Process suspends
        /// on it until then.
        /// </summary>
        private TaskCompletionSource<bool> _userDecisionTcs = new TaskCompletionSource<bool>();
        /// <summary>
        /// Cancelled by OnCancel and checked every 100 ms in the download loop.
        /// </summary>
        private CancellationTokenSource _cancelationTokenSource = new CancellationTokenSource();
        public VideoCodecPackInfoViewModel()
        {
            InstallCommand = new DelegateCommand(() =>
            {
                _userDecisionTcs.SetResult(true);
            }, () =>
            {
                // Install stays disabled while details load and once installing starts. Process
                // calls RaiseCanExecuteChanged at both transitions.
                return !IsBusy && !IsInstalling;
            });
            CancelCommand = new DelegateCommand(OnCancel);
        }
        
        public DelegateCommand InstallCommand { get; }
        public DelegateCommand CancelCommand { get; }
        public string Title
        {
            get => _title;
            set
            {
                SetProperty(ref _title, value);
            }
        }
        public string Description
        {
            get => _description;
            set
            {
                SetProperty(ref _description, value);
            }
        }
        public string Price
        {
            get => _price;
            set
            {
                SetProperty(ref _price, value);
            }
        }
        public BitmapSource Logo
        {
            get => _logo;
            set
            {
                SetProperty(ref _logo, value);
            }
        }
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                SetProperty(ref _isBusy, value);
            }
        }
        public bool IsInstalling
        {
            get => _isInstalling;
            set
            {
                SetProperty(ref _isInstalling, value);
            }
        }
        public int InstallingProgress
        {
            get => _installingProgress;
            set
            {
                SetProperty(ref _installingProgress, value);
            }
        }
        public async Task<bool> Process(string packageId)
        {
            StoreContext storeContext = null;
            IsBusy = true;
            storeContext = StoreContext.GetDefault();
            if (storeContext != null)
            {
                // In a desktop app, StoreContext needs an owner window for its purchase and
                // consent UI. The active window is used, with the main window as fallback.
                var windowHandle = new WindowInteropHelper(
                    (Application.Current.Windows.Cast<Window>().FirstOrDefault(w => w.IsActive)
                    ?? Application.Current.MainWindow)).Handle;
                InitializeWithWindow.Initialize(storeContext, windowHandle);
                // Queries only Application products and only the given id. A missing id or an
                // extended error skips straight to returning false.
                var storeProductQuery = await storeContext.GetStoreProductsAsync(
                    new string[] { "Application" },
                    new string[] { packageId });
                if (storeProductQuery.ExtendedError == null && storeProductQuery.Products.ContainsKey(packageId))
                {
                    var product = storeProductQuery.Products[packageId];
                    var productPrice = 0M;
                    // Pulls the first number-like run out of the formatted price. For example,
                    // "$4.99" matches "4.99", which parses under the current culture to 4.99. If
                    // there is no match or the parse fails, the price stays 0 and the product is
                    // treated as free.
                    var priceMatch = Regex.Match(product.Price.FormattedPrice, @"-?\d{1,3}([,,\s]\d{3})*(.\d+)?");
                    if (priceMatch.Success)
                    {
                        decimal.TryParse(priceMatch.Value, NumberStyles.Any, CultureInfo.CurrentCulture, out productPrice);
                    }
                    Title = product.Title;
                    Description = product.Description;
                    // A positive price shows "Purchased" if the user owns the product, otherwise
                    // the Store's formatted price. Zero shows "Free".
                    Price = productPrice > 0 ? (product.IsInUserCollection ? Common.Localizer.Helpers.TranslatorExtension.Translate("Purchased") : product.Price.FormattedPrice) : Common.Localizer.Helpers.TranslatorExtension.Translate("Free");
                    // Only the first image tagged Logo is used. Without one, Logo keeps its
                    // previous value.
                    var storeImageInfo = product.Images?.FirstOrDefault(i => i.ImagePurposeTag == "Logo")?.Uri;
                    if (storeImageInfo != null)
                    {
                        Logo = new BitmapImage(storeImageInfo);
                    }
                    // Loading is finished, so Install is re-enabled for the user's decision.
                    IsBusy = false;
                    InstallCommand.RaiseCanExecuteChanged();
                    if (await _userDecisionTcs.Task)
                    {
                        IsInstalling = true;
                        InstallCommand.RaiseCanExecuteChanged();
                        // Purchase is requested only for a paid product the user does not own.
                        if (productPrice > 0 && !product.IsInUserCollection)
                        {
                            var result = await storeContext.RequestPurchaseAsync(packageId);
                            // Depends on the enum order, Succeeded and AlreadyPurchased followed
                            // by NotPurchased, NetworkError and ServerError. Any status after
                            // AlreadyPurchased ends the flow with false.
                            if (result.Status > StorePurchaseStatus.AlreadyPurchased)
                            {
                                return false;
                            }
                        }
                        var downloadOperation = default(Windows.Foundation.IAsyncOperationWithProgress<StorePackageUpdateResult, StorePackageUpdateStatus>);
                        // Installs silently when the Store allows it. Otherwise the Request
                        // variant shows the Store's consent UI.
                        if (storeContext.CanSilentlyDownloadStorePackageUpdates)
                        {
                            downloadOperation = storeContext.DownloadAndInstallStorePackagesAsync(new string[] { packageId });
                        }
                        else
                        {
                            downloadOperation = storeContext.RequestDownloadAndInstallStorePackagesAsync(new string[] { packageId });
                        }
                        downloadOperation.Progress = (asyncInfo, progress) =>
                        {
                            // Progress may arrive off the UI thread, so it is marshalled to the
                            // dispatcher. The 0-to-1 fraction becomes a percentage, so 0.42 gives
                            // 42.
                            Application.Current.Dispatcher.InvokeAsync(() =>
                            {
                                return InstallingProgress = (int)(progress.TotalDownloadProgress * 100);
                            });
                        };
                        try
                        {
                            // Polls every 100 ms so a cancel request can stop the operation. Once
                            // it leaves Started, awaiting it yields the final result.
                            while (downloadOperation.Status == Windows.Foundation.AsyncStatus.Started)
                            {
                                if (_cancelationTokenSource.Token.IsCancellationRequested)
                                {
                                    downloadOperation.Cancel();
                                    return false;
                                }
                                await Task.Delay(100);
                            }
                            var downloadResult = await downloadOperation;
                            // Any overall state other than Completed counts as failure.
                            return downloadResult.OverallState == StorePackageUpdateState.Completed;
                        }
                        catch { }
                        finally
                        {
                            downloadOperation = null;
                        }
                    }
                }
            }
            // Reached when there is no store context, the product is not found, the user cancels,
            // or the download throws.
            return false;
        }
        private void OnCancel()
        {
            // The TaskCompletionSource accepts only one result, so cancel sets false only if
            // Install has not already answered.
            if (!_userDecisionTcs.Task.IsCompleted)
            {
                _userDecisionTcs.SetResult(false);
            }
            // Also stops a download that is in progress, through the polling loop in Process.
            _cancelationTokenSource.Cancel();
        }
    }
}
