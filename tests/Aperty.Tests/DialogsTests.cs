/*
 * Checks three dialog parts by what they visibly do. The privacy dialog view model fixes its
 * result only when Next runs. FileDialogHelper.ToFilter turns an extension list into a
 * "description|pattern" filter string. PreferencesViewModel takes its starting selections from
 * faked settings, where each Returns call names a member and the value it gives.
 */
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Infrastructure.Enums;
using FenteNo.DAM.PreferencesDialog.DataModels;
using FenteNo.DAM.PreferencesDialog.ViewModels;
using FenteNo.UI.Dialogs;
using FenteNo.UI.ViewModels.Dialogs;
using Xunit;

namespace Aperty.Tests;

public class DialogsTests
{
    /// <summary>
    /// Gives PrivacyDialogViewModel the IOnlineUrls its constructor takes. The first ten members
    /// return fixed addresses on example domains and the rest return null; the test asserts nothing
    /// about any of them.
    /// </summary>
    private sealed class Urls : IOnlineUrls
    {
        public string OpenShop => "https://shop.example/open";

        public string ApertyUpdate => "https://shop.example/update";

        public string EvderiaNews => "https://news.example/news";

        public string Survey => "https://survey.example/s";

        public string AssetsShop => "https://shop.example/assets";

        public string ExtensionsShop => "https://shop.example/extensions";

        public string MarketplaceShop => "https://shop.example/marketplace";

        public string UpgradeShop => "https://shop.example/upgrade";

        public string TermsOfUse => "https://shop.example/terms";

        public string PrivacyPolicy => "https://shop.example/privacy";
        public string GenerativeTermsOfUse => null;
        public string GenerativePrivacyPolicy => null;

        public string MenuHelpUserGuide => null;

        public string MenuHelpTermsOfUse => null;

        public string MenuHelpReleaseNotes => null;

        public string MenuHelpEvderiaBlog => null;

        public string MenuHelpContactSupport => null;

        public string MenuAccountQuickAccess => null;

        public string MenuAccountMySoftware => null;

        public string MenuAccountMySettings => null;

        public string MenuAccountContactEvderia => null;

        public string GetLutFiles => null;

        public string SupportUrl => null;

        public string MenuHelpOnboarding => null;

        public string MenuHelpShortcuts => null;

        public string ProvideFeedback => null;

        public string MembershipPromo => null;

        public string Referral => null;

        public string HowToApertyPlugin => null;
    }

    [Fact]
    public void PrivacyChoiceIsAnsweredWithApplyOnlyThroughNext()
    {
        var viewModel = new PrivacyDialogViewModel(new Urls());
        int closed = 0;
        // Close is an assignable action the view model calls to shut its window; counting its
        // calls shows that NextCommand closes the dialog once.
        viewModel.Close = () => closed++;

        // Closing the window without Next: the start's gate stays shut.
        Assert.Equal(DialogResult.Close, viewModel.PrivacyDialogResult.Result);
        Assert.False(viewModel.PrivacyDialogResult.IsPrivacyAllowed);
        Assert.False(viewModel.PrivacyDialogResult.IsAnalyticsAllowed);

        viewModel.IsPrivacyAllowed = true;
        viewModel.IsAnalyticsAllowed = false;
        viewModel.NextCommand.Execute();
        // This change comes after Next, yet the assertions below still expect analytics off. That
        // holds only if NextCommand copies both flags into PrivacyDialogResult when it runs,
        // rather than the result reading the live properties later.
        viewModel.IsAnalyticsAllowed = true;

        Assert.Equal(1, closed);
        Assert.Equal(DialogResult.Apply, viewModel.PrivacyDialogResult.Result);
        Assert.True(viewModel.PrivacyDialogResult.IsPrivacyAllowed);
        Assert.False(viewModel.PrivacyDialogResult.IsAnalyticsAllowed);
    }

    [Fact]
    public void FileDialogFiltersComeFromExtensionListsOrStayWhole()
    {
        // ".jpg; png" is split on ';', trimmed and normalised to "*.jpg;*.png", and that pattern
        // serves as both description and filter. A lone pattern is doubled the same way, a string
        // that already holds '|' is kept whole, and null gives the all-files filter.
        Assert.Equal("*.jpg;*.png|*.jpg;*.png", FileDialogHelper.ToFilter(".jpg; png"));
        Assert.Equal("*.cube|*.cube", FileDialogHelper.ToFilter("*.cube"));
        Assert.Equal("Catalogs|*.cat", FileDialogHelper.ToFilter("Catalogs|*.cat"));
        Assert.Equal("All files|*.*", FileDialogHelper.ToFilter(null));
    }

    [Fact]
    public void PreferencesStartFromTheSettingsWithTheCacheSizeInBytes()
    {
        var settings = SmallPartsTests.Fake<IDAMSettings>.Create().Returns("UseGraphicCard", true).Returns("SumPreviewSizeMb", 2048)
            .Returns("BackupFrequency", BackupFrequencyEnum.Normal);
        var installer = SmallPartsTests.Fake<IInstallerSettings>.Create().Returns("IsAnalyticsDisabled", true);

        var preferences = new PreferencesViewModel(installer.Object, settings.Object, SmallPartsTests.Fake<IApplicationInfo>.Create().Object);

        // Assert.Same requires the selected option to be the very item at index 0 of the
        // collection, not an equal copy; with UseGraphicCard true, that item is On.
        Assert.Same(preferences.GraphicsOnOffCollection[0], preferences.SelectedGraphicsOption);
        Assert.Equal((SwitcherEnum.On, SwitcherEnum.Off, SwitcherEnum.Off), (preferences.SelectedGraphicsOption.Key, preferences.SelectedLowResolutionOption.Key, preferences.SelectedSoundOption.Key));
        // Settings hold megabytes and the view model exposes bytes. 2048 × 1024 × 1024 =
        // 2,147,483,648, one more than int.MaxValue, so the expected value starts from the long
        // literal 2048L to keep the multiplication from overflowing.
        Assert.Equal(2048L * 1024 * 1024, preferences.MaxPreviewsCacheSizeBytes);
        Assert.Equal(BackupFrequencyEnum.Normal, preferences.SelectedBackupFrequency.BackupFrequencyType);
        // Allowed is the opposite of the installer's IsAnalyticsDisabled: disabled true gives
        // allowed false.
        Assert.False(preferences.IsAnalyticsAllowed);
    }
}
