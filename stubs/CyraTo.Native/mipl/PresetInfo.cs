// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
namespace mipl
{
    /// <summary>
    /// A preset handed to a callback: its uuid (UTF-8, null-terminated) and amount.
    /// </summary>
    public unsafe struct PresetInfo
    {
        public sbyte* Uuid;
        public float Amount;
    }
}
