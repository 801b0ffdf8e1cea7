/*
 * Drives a privacy and data-collection consent dialog. It exposes localized caption, body and
 * checkbox texts, plus two checkbox flags. Links maps translated link titles to commands that open
 * the privacy policy and terms-of-use addresses from the injected URL provider.
 * PrivacyDialogResult starts as a Close result with both flags false. Only NextCommand replaces
 * it, using the current flags and Apply, and then it invokes Close so the owner can read the
 * outcome.
 */
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using System;
using System.Collections.Generic;

namespace FenteNo.UI.ViewModels.Dialogs
{
    public class PrivacyDialogViewModel : ObservableItem
    {
        /// <summary>
        /// Only the TermsOfUse and PrivacyPolicy addresses are read from this provider, each time a
        /// link command runs.
        /// </summary>
        private readonly Common.Infrastructure.Interfaces.IOnlineUrlsBase _onlineUrls;

        /// <summary>
        /// Field initializers translate once per instance, so these texts follow the language
        /// active when the dialog is created.
        /// </summary>
        private readonly string _privacyCaption = "Privacy & Data Collection".Translate();
        private readonly string _text = "Help us make <AppName> better by allowing us to automatically collect your diagnostic and usage data. Your privacy is important to us. Please read our Privacy Policy and Terms of Use to learn about how we protect your personal information.".Translate();
        private DelegateCommand _nextCommandCommand;
        private DelegateCommand _openPrivacyPolicyLinkCommand;
        private DelegateCommand _openTermsOfUseLinkCommand;
        private readonly string _collectDataText = "Allow Evderia to collect data".Translate();
        private readonly string _privacyAndTermsText = "Agree to the Privacy Policy and Terms of Use".Translate();
        private bool _isPrivacyAllowed;
        private bool _isAnalyticsAllowed;
        private Dictionary<string, DelegateCommand> _links;

        public Action Close { get; set; }

        public string Text
        {
            get
            {
                return _text;
            }
        }

        public string Caption
        {
            get { return _privacyCaption; }
        }

        public string CollectDataText { get { return _collectDataText; } }
        public string PrivacyAndTermsText { get { return _privacyAndTermsText; } }

        public Dictionary<string, DelegateCommand> Links
        {
            get { return _links; }
            set { SetProperty(ref _links, value); }
        }

        public bool IsAnalyticsAllowed
        {
            get { return _isAnalyticsAllowed; }
            set { SetProperty(ref _isAnalyticsAllowed, value); }
        }

        public bool IsPrivacyAllowed
        {
            get { return _isPrivacyAllowed; }
            set { SetProperty(ref _isPrivacyAllowed, value); }
        }

        /// <summary>
        /// This default stays in place if the window is closed by any route other than NextCommand,
        /// so the owner reads it as a dismissal with nothing allowed.
        /// </summary>
        public PrivacyDialogResult PrivacyDialogResult { get; private set; } = new PrivacyDialogResult(false, false, DialogResult.Close);

        public DelegateCommand NextCommand
        {
            get
            {
                return _nextCommandCommand ?? (_nextCommandCommand = new DelegateCommand(NextCommandExecute));
            }
        }

        public DelegateCommand OpenPrivacyPolicyLinkCommand
        {
            get
            {
                return _openPrivacyPolicyLinkCommand ?? (_openPrivacyPolicyLinkCommand = new DelegateCommand(OpenPrivacyPolicyLinkCommandExecute));
            }
        }

        public DelegateCommand OpenTermsOfUseLinkCommand
        {
            get
            {
                return _openTermsOfUseLinkCommand ?? (_openTermsOfUseLinkCommand = new DelegateCommand(OpenTermsOfUseLinkCommandExecute));
            }
        }

        public PrivacyDialogViewModel(IOnlineUrls onlineUrls)
        {
            _onlineUrls = onlineUrls;

            // The dictionary initializer throws ArgumentException on duplicate keys, so the two
            // translated link titles must differ. Reading the command properties here creates and
            // caches them, so Links and the public properties hold the same instances.
            Links = new Dictionary<string, DelegateCommand>
            {
                {"GDPR.Privacy Policy".Translate(), OpenPrivacyPolicyLinkCommand},
                {"GDPR.Terms of Use".Translate(), OpenTermsOfUseLinkCommand},
            };
        }

        private void NextCommandExecute()
        {
            // Snapshots the checkbox states at the moment Next is pressed, analytics first and
            // privacy second, and the result is replaced even if Close is not set.
            PrivacyDialogResult = new PrivacyDialogResult(IsAnalyticsAllowed, IsPrivacyAllowed, DialogResult.Apply);

            Close?.Invoke();
        }

        private void OpenTermsOfUseLinkCommandExecute()
        {
            UrlManager.OpenUrl(_onlineUrls.TermsOfUse, false, false);
        }

        private void OpenPrivacyPolicyLinkCommandExecute()
        {
            UrlManager.OpenUrl(_onlineUrls.PrivacyPolicy, false, false);
        }
    }
}
