/*
 * Holds HDR merge options, with the deghost reference named by image rather than by index. new
 * HdrMergeSettings() enables SingleImageHDR and Denoise and sets the name to an empty string.
 * default(...) skips that constructor and leaves the name null.
 */
namespace FenteNo.UI.Models
{
    public struct HdrMergeSettings
    {
        public bool AutoAlignment { get; set; }

        public bool Deghost { get; set; }

        public int DeghostAmount { get; set; }

        public bool ChromaticAberrations { get; set; }

        public bool SingleImageHDR { get; set; }

        public bool Denoise { get; set; }
        public int DeghostCommonReference { get; set; }
        public string DeghostReferenceImageName { get; set; }

        public HdrMergeSettings()
        {
            AutoAlignment = false;
            Deghost = false;
            ChromaticAberrations = false;
            SingleImageHDR = true;
            Denoise = true;
            DeghostCommonReference = 0;
            DeghostReferenceImageName = string.Empty;
            DeghostAmount = 0;
        }
    }
}
