/*
 * Shows the membership promo page: the start address comes from the API helper, and the view
 * closes itself once a link is handed to the external browser. Browser setup, navigation and
 * visibility are all inherited from WebViewViewModel.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Web.Helpers;
using Prism.Events;
using FenteNo.UI.ViewModels.Account;
using Unity;

namespace TalleLin.UI.ViewModels.WebPromo;

public class MembershipViewModel : WebViewViewModel
{
	//---------------------------------------------------------------------------------------------
	// Life cycle
	//---------------------------------------------------------------------------------------------

	#region Life cycle

	[InjectionConstructor]
	public MembershipViewModel(IAccountManager accountManager, EvderiaAPIHelper evderiaAPIHelper, IDialogCreator dialogCreator, IEventAggregator eventAggregator) : base(accountManager, evderiaAPIHelper, dialogCreator, eventAggregator)
	{
	}

	#endregion


	//---------------------------------------------------------------------------------------------
	// Overrides and envents handlers
	//---------------------------------------------------------------------------------------------

	#region Overrides and envents handlers

	public override string GetInitialWebUrl()
	{
		return EvderiaAPIHelper.GetMembershipPromoUrl();
	}

	/// <summary>
	/// After the base opens the link, OnClose cancels the troubleshoot token and clears both
	/// visibility flags.
	/// </summary>
	public override void OpenUrlInWebBrowser(string url)
	{
		base.OpenUrlInWebBrowser(url);
		OnClose();
	}

	/// <summary>
	/// Adds nothing to the base, which sets both IsVisible and IsContentVisible.
	/// </summary>
	protected override void OnShow()
	{
	  base.OnShow();
	}

	#endregion
}
