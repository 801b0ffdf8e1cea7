/*
 * Maps every online link the program offers to a path under one configured base address, so
 * changing the base moves all links together. Some properties share a page: both terms-of-use
 * links resolve alike, and SupportUrl and MenuHelpContactSupport both give the support page.
 */
using System;
using Common.Infrastructure.Interfaces;

#nullable enable
namespace TalleLin.Core.Models;

/// <summary>
/// The program's web pages, under the web site that the setting "Aperty.WebSite" names (the
/// program's runtime configuration); no site is set by default, so the pages open nothing.
/// </summary>
public class ApertyOnlineUrls : IOnlineUrls
{
    /// <summary>
    /// Read once, when the instance is built. A missing or non-string setting becomes empty, and
    /// trailing slashes are trimmed so that Page adds exactly one separator: a base ending in "/"
    /// followed by "shop" gives base plus "/shop", not a double slash.
    /// </summary>
    private readonly string _site = (AppContext.GetData("Aperty.WebSite") as string ?? string.Empty).TrimEnd('/');

    /// <summary>
    /// Paths are passed without a leading slash, because the slash is added here. With no base, the
    /// result is empty rather than a bare relative path.
    /// </summary>
    private string Page(string path) => _site.Length == 0 ? string.Empty : _site + "/" + path;

    public string TermsOfUse => Page("terms-of-use");

    public string PrivacyPolicy => Page("privacy-policy");

    public string GenerativeTermsOfUse => Page("generative/terms-of-use");

    public string GenerativePrivacyPolicy => Page("generative/privacy-policy");

    public string OpenShop => Page("shop");

    public string ApertyUpdate => Page("update");

    public string EvderiaNews => Page("news");

    public string Survey => Page("survey");

    public string AssetsShop => Page("shop/assets");

    public string ExtensionsShop => Page("shop/extensions");

    public string MarketplaceShop => Page("shop/marketplace");

    public string UpgradeShop => Page("shop/upgrade");

    public string MenuHelpUserGuide => Page("help/user-guide");

    /// <summary>
    /// Delegates to TermsOfUse, so the menu link and the main link always match.
    /// </summary>
    public string MenuHelpTermsOfUse => TermsOfUse;

    public string MenuHelpReleaseNotes => Page("help/release-notes");

    public string MenuHelpEvderiaBlog => Page("blog");

    public string MenuHelpContactSupport => Page("support");

    public string MenuAccountQuickAccess => Page("account");

    public string MenuAccountMySoftware => Page("account/software");

    public string MenuAccountMySettings => Page("account/settings");

    public string MenuAccountContactEvderia => Page("contact");

    public string GetLutFiles => Page("shop/luts");

    public string SupportUrl => Page("support");

    public string MenuHelpOnboarding => Page("help/onboarding");

    public string MenuHelpShortcuts => Page("help/shortcuts");

    public string ProvideFeedback => Page("feedback");

    public string MembershipPromo => Page("membership");

    public string Referral => Page("referral");

    public string HowToApertyPlugin => Page("help/plugin");
}
