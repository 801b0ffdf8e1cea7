// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
namespace mipl
{
    /// <summary>
    /// A preset handed to a callback: its uuid and folder (UTF-8, null-terminated; the folder
    /// relative to the one it was made in) and amount.
    /// </summary>
    public unsafe struct PresetInfo
    {
        public sbyte* Uuid;
        public float Amount;
        public sbyte* Folder;
    }
}
