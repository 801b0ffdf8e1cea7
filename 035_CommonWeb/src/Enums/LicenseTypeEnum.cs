namespace Common.Web.Enums
{
    /// <summary>
    /// What the licence check found of the user.
    /// </summary>
    public enum LicenseTypeEnum
    {
        SignedOut,
        SignedInDeactivated
    }
}
