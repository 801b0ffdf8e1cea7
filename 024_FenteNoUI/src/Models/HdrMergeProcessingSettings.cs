/*
 * Holds HDR merge processing options, with the deghost reference chosen by index. The explicit
 * parameterless constructor sets SingleImageHDR and Denoise to true and the rest to false or zero.
 * default(...) and array elements skip that constructor and leave everything false or zero.
 */
namespace FenteNo.UI.Models
{
    public struct HdrMergeProcessingSettings
    {
        public bool AutoAlignment { get; set; }

        public bool Deghost { get; set; }

        public int DeghostAmount { get; set; }

        public bool ChromaticAberrations { get; set; }

        public bool SingleImageHDR { get; set; }

        public bool Denoise { get; set; }
        public int DeghostCommonReference { get; set; }
        public int DeghostReferenceImageIndex { get; set; }

        public HdrMergeProcessingSettings()
        {
            AutoAlignment = false;
            Deghost = false;
            ChromaticAberrations = false;
            SingleImageHDR = true;
            Denoise = true;
            DeghostCommonReference = 0;
            DeghostAmount = 0;
            DeghostReferenceImageIndex = 0;
        }
    }
}
