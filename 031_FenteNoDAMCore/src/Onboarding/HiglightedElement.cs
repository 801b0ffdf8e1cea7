namespace FenteNo.DAM.Core.Onboarding
{
    /// <summary>
    /// An element of the window that an onboarding tip highlights, known by its automation id.
    /// </summary>
    public class HiglightedElement
    {
        public string Identifier { get; set; }
    }
}
