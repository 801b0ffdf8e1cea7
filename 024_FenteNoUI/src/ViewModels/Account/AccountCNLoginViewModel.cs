namespace FenteNo.UI.ViewModels.Account
{
    /// <summary>
    /// The sign-in screen of the Chinese edition.
    /// </summary>
    public class AccountCNLoginViewModel : AccountLoginViewModel
    {
    }
}
