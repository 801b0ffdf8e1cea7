/*
 * Shows the referral promo page. Its start address is built from a user token that is read from
 * the license checker each time the initial URL is requested. Like the membership view, it relies
 * on WebViewViewModel for browser setup and visibility, and it hides itself after a link is opened
 * in the external browser.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Web.Helpers;
using Common.Web.Licensing;
using Prism.Events;
using FenteNo.UI.ViewModels.Account;
using Unity;

namespace TalleLin.UI.ViewModels.WebPromo;

public class ReferralViewModel : WebViewViewModel
{
	private readonly ILicenseChecker _licenseChecker;
	//---------------------------------------------------------------------------------------------
	// Life cycle
	//---------------------------------------------------------------------------------------------

	#region Life cycle

	[InjectionConstructor]
	public ReferralViewModel(IAccountManager accountManager, EvderiaAPIHelper evderiaAPIHelper, IDialogCreator dialogCreator,
		IEventAggregator eventAggregator, ILicenseChecker licenseChecker) : base(accountManager, evderiaAPIHelper, dialogCreator, eventAggregator)
	{
		_licenseChecker = licenseChecker;
	}

	#endregion


	//---------------------------------------------------------------------------------------------
	// Overrides and envents handlers
	//---------------------------------------------------------------------------------------------

	#region Overrides and envents handlers

	public override string GetInitialWebUrl()
	{
		// The token is read on each call rather than stored.
		var userToken = _licenseChecker.GetUserToken();
		return EvderiaAPIHelper.GetReferralPageUrl(userToken);
	}

    public override void OpenUrlInWebBrowser(string url)
    {
       base.OpenUrlInWebBrowser(url);
       // OnNavigateFrom only calls OnClose, so opening a link clears both visibility flags just as
       // navigating away does.
       OnNavigateFrom();
    }

    /// <summary>
    /// Adds nothing to the base, which sets both visibility flags.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
    }

    #endregion
}
